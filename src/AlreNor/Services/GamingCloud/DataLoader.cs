using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using AlreNor.Services.DevTools.Request;
using AlreNor.Template;
using AlreNor.Tools.Unity;
using RSG;

namespace AlreNor.Services.GamingCloud
{
    /// <summary>
    /// Talks to the game's server at ServerSettings.BaseUrl. A request runs on a worker task and its
    /// promise settles on the main thread; a failed request or an error status rejects it with an
    /// exception that names the call.
    /// </summary>
    public static class DataLoader
    {
        private const string UserHeader = "X-User-Id";

        private static readonly HttpClient Client = new HttpClient {Timeout = TimeSpan.FromSeconds(15)};

        /// <summary>
        /// Posts data (JSON) once the session has started, and reads the field key of the answer as T.
        /// </summary>
        public static IPromise<T> GetOne<T>(string relativeUrl, string key, string data)
        {
            return Call("POST", relativeUrl, data).Then(response =>
            {
                var field = response.Json[key];
                if (field == null)
                {
                    throw new Exception("POST " + relativeUrl + ": the answer has no field '" + key + "'");
                }
                return field.ToObject<T>();
            });
        }

        /// <summary>
        /// The request once SDK.Init has started the session.
        /// </summary>
        internal static IPromise<APIResponse> Call(string method, string relativeUrl, string json = null)
        {
            return SDK.Init().Then(userId => Send(method, relativeUrl, json));
        }

        /// <summary>
        /// The request as the current user, if any (a POST sends json, or an empty object).
        /// </summary>
        internal static IPromise<APIResponse> Send(string method, string relativeUrl, string json = null)
        {
            var promise = new Promise<APIResponse>();
            var url = ServerSettings.Url(relativeUrl);
            var userId = SDK.UserId;
            MainThreadExecutor.ExecuteCoroutine(Settle(Task.Run(() => SendAsync(method, url, json, userId)), promise, method + " " + url));
            return promise;
        }

        private static async Task<APIResponse> SendAsync(string method, string url, string json, string userId)
        {
            using (var request = new HttpRequestMessage(new HttpMethod(method), url))
            {
                if (method == "POST")
                {
                    request.Content = new StringContent(json ?? "{}", Encoding.UTF8, "application/json");
                }
                if (userId != null)
                {
                    request.Headers.Add(UserHeader, userId);
                }
                using (var response = await Client.SendAsync(request).ConfigureAwait(false))
                {
                    return new APIResponse((int)response.StatusCode, await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
                }
            }
        }

        private static IEnumerator Settle(Task<APIResponse> task, Promise<APIResponse> promise, string call)
        {
            while (!task.IsCompleted)
            {
                yield return null;
            }
            if (task.Status != TaskStatus.RanToCompletion)
            {
                var error = task.Exception == null ? new TimeoutException() : task.Exception.GetBaseException();
                promise.Reject(new Exception(call + " failed: " + error.Message, error));
            }
            else if (task.Result.StatusCode >= 400)
            {
                promise.Reject(new Exception(call + " answered " + task.Result.StatusCode + ": " + task.Result.Text));
            }
            else
            {
                promise.Resolve(task.Result);
            }
        }
    }
}
