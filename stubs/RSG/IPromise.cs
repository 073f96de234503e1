// Stand-in for the RSG promise library (not RSG's code): the promise interfaces the game calls.
using System;

namespace RSG
{
    /// <summary>
    /// A promise of no value. Then runs when it resolves and returns a promise of what its
    /// handler gives (nothing, a value or another promise); a rejection, or an exception thrown by
    /// a handler, skips the Then handlers down to the next Catch.
    /// </summary>
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise<U> Then<U>(Func<IPromise<U>> onResolved);
        IPromise Catch(Action<Exception> onRejected);
    }

    /// <summary>
    /// A promise of a value of type T, chained as IPromise is.
    /// </summary>
    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise<U> Then<U>(Func<T, IPromise<U>> onResolved);
        IPromise<U> Then<U>(Func<T, U> onResolved);
        /// <summary>
        /// The returned promise resolves with the value, or with default(T) once onRejected has
        /// handled a rejection.
        /// </summary>
        IPromise<T> Catch(Action<Exception> onRejected);
    }
}
