/*
 * Declares an empty internal class with no fields or methods.
 */
namespace AlreNor.Hub
{
    internal class CrossPromotion
    {}
}
