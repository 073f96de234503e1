// Stand-in for the RSG promise library (not RSG's code): a promise of no value, settled once.
using System;

namespace RSG
{
    /// <summary>
    /// Same rules as Promise&lt;T&gt;, which it wraps with an unused value.
    /// </summary>
    public class Promise : IPromise
    {
        private readonly Promise<object> _inner = new Promise<object>();

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public void Resolve()
        {
            _inner.Resolve(null);
        }

        public void Reject(Exception ex)
        {
            _inner.Reject(ex);
        }

        public IPromise Then(Action onResolved)
        {
            return _inner.Then(_ => onResolved());
        }

        public IPromise<U> Then<U>(Func<IPromise<U>> onResolved)
        {
            return _inner.Then(_ => onResolved());
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            return _inner.Catch(onRejected).Then(_ => { });
        }
    }
}
