// Stand-in for the RSG promise library (not RSG's code): the state of a promise.
namespace RSG
{
    public enum PromiseState
    {
        Pending,
        Rejected,
        Resolved
    }
}
