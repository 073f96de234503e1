// Stand-in for the RSG promise library (not RSG's code): a promise of a value, settled once.
using System;
using System.Collections.Generic;

namespace RSG
{
    /// <summary>
    /// Settles once: a second Resolve or Reject throws. Handlers added before settling run when it
    /// settles, in the order they were added; handlers added after run at once. Not thread-safe:
    /// settle it on the main thread.
    /// </summary>
    public class Promise<T> : IPromise<T>
    {
        private readonly List<Action> _pending = new List<Action>();
        private T _value;
        private Exception _error;

        public PromiseState CurState { get; private set; }

        public static IPromise<T> Resolved(T value)
        {
            var promise = new Promise<T>();
            promise.Resolve(value);
            return promise;
        }

        public static IPromise<T> Rejected(Exception ex)
        {
            var promise = new Promise<T>();
            promise.Reject(ex);
            return promise;
        }

        public void Resolve(T value)
        {
            Settle(PromiseState.Resolved, value, null);
        }

        public void Reject(Exception ex)
        {
            Settle(PromiseState.Rejected, default(T), ex ?? new ArgumentNullException(nameof(ex)));
        }

        private void Settle(PromiseState state, T value, Exception error)
        {
            if (CurState != PromiseState.Pending)
            {
                // A second Resolve or Reject throws InvalidOperationException in this stub,
                // whereas RSG throws its own PromiseStateException.
                throw new InvalidOperationException("The promise is already " + CurState + ".");
            }
            _value = value;
            _error = error;
            CurState = state;
            Action[] handlers = _pending.ToArray();
            _pending.Clear();
            foreach (Action handler in handlers)
            {
                handler();
            }
        }

        private void Subscribe(Action<T> onResolved, Action<Exception> onRejected)
        {
            if (CurState == PromiseState.Pending)
            {
                _pending.Add(() => Subscribe(onResolved, onRejected));
            }
            else if (CurState == PromiseState.Resolved)
            {
                onResolved(_value);
            }
            else
            {
                onRejected(_error);
            }
        }

        /// <summary>
        /// Runs a handler; what it throws rejects the next promise.
        /// </summary>
        private static void Try(Action handler, Action<Exception> reject)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                reject(e);
            }
        }

        public IPromise Then(Action<T> onResolved)
        {
            var next = new Promise();
            Subscribe(value => Try(() => { onResolved(value); next.Resolve(); }, next.Reject), next.Reject);
            return next;
        }

        public IPromise<U> Then<U>(Func<T, IPromise<U>> onResolved)
        {
            var next = new Promise<U>();
            Subscribe(value => Try(() => onResolved(value).Then(next.Resolve).Catch(next.Reject), next.Reject), next.Reject);
            return next;
        }

        public IPromise<U> Then<U>(Func<T, U> onResolved)
        {
            var next = new Promise<U>();
            Subscribe(value => Try(() => next.Resolve(onResolved(value)), next.Reject), next.Reject);
            return next;
        }

        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            var next = new Promise<T>();
            Subscribe(next.Resolve, error => Try(() => { onRejected(error); next.Resolve(default(T)); }, next.Reject));
            return next;
        }
    }
}
