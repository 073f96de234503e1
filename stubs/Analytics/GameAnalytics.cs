// Stand-in for the GameAnalytics SDK (not GameAnalytics' code): Initialize, then each design event is recorded with
// its fields.
using System;
using System.Collections.Generic;
using AnalyticsStandIn;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        private static readonly List<RecordedEvent> Records = new List<RecordedEvent>();

        /// <summary>Every design event received, in order.</summary>
        public static IReadOnlyList<RecordedEvent> Recorded => Records;

        public static bool Initialized { get; private set; }

        public static void Initialize()
        {
            Initialized = true;
        }

        public static void NewDesignEvent(string eventName, IDictionary<string, object> fields)
        {
            if (!Initialized)
            {
                throw new InvalidOperationException("GameAnalytics.Initialize must be called before NewDesignEvent");
            }
            RecordedEvent.Add(Records, "GameAnalytics", eventName, fields);
        }
    }
}
