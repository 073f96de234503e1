// Stand-in for the Facebook SDK's app events (not Facebook's code): Init, then each logged app event is recorded.
using System;
using System.Collections.Generic;
using AnalyticsStandIn;

namespace Facebook.Unity
{
    public static class FB
    {
        private static readonly List<RecordedEvent> Records = new List<RecordedEvent>();

        /// <summary>Every app event logged, in order.</summary>
        public static IReadOnlyList<RecordedEvent> Recorded => Records;

        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogAppEvent(string logEvent, Dictionary<string, object> parameters = null)
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("FB.Init must be called before FB.LogAppEvent");
            }
            RecordedEvent.Add(Records, "Facebook", logEvent, parameters);
        }
    }
}
