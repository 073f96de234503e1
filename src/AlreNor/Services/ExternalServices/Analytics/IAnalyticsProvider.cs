using System.Collections.Generic;

namespace AlreNor.Services.ExternalServices.Analytics
{
    /// <summary>
    /// One analytics SDK behind AnalyticsCenter. Events are sent only once IsReady is true, and the
    /// parameters are never null.
    /// </summary>
    public interface IAnalyticsProvider
    {
        void Init();
        bool IsReady { get; }
        void SendEvent(string key, Dictionary<string, object> parameters);
    }
}
