using System;
using System.Collections;
using AlreNor.Tools.Unity;
using RSG;

namespace AlreNor.Tools.Extensions
{
    /// <summary>
    /// Then whose handler runs on the main thread, through MainThreadExecutor (at once when the
    /// promise settles on the main thread). A rejection or a throwing handler rejects the result.
    /// </summary>
    public static class PromiseExtensions
    {
        public static Promise<T> ThenInMainThread<T>(this IPromise promise, Func<IPromise<T>> onResolved)
        {
            var result = new Promise<T>();
            promise.Then(() => MainThreadExecutor.ExecuteCoroutine(Run(() =>
                    onResolved().Then(value => result.Resolve(value)).Catch(result.Reject), result.Reject)))
                .Catch(result.Reject);
            return result;
        }

        public static IPromise ThenInMainThread<T>(this IPromise<T> promise, Action<T> onResolved)
        {
            var result = new Promise();
            promise.Then(value => MainThreadExecutor.ExecuteCoroutine(Run(() =>
                {
                    onResolved(value);
                    result.Resolve();
                }, result.Reject)))
                .Catch(result.Reject);
            return result;
        }

        private static IEnumerator Run(Action handler, Action<Exception> reject)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                reject(e);
            }
            yield break;
        }
    }
}
