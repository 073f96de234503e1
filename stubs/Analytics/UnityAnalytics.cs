// Stand-in for Unity Analytics (not Unity's code): custom events are recorded while analytics is enabled.
using System.Collections.Generic;
using AnalyticsStandIn;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        private static readonly List<RecordedEvent> Records = new List<RecordedEvent>();

        /// <summary>Every custom event received, in order.</summary>
        public static IReadOnlyList<RecordedEvent> Recorded => Records;

        /// <summary>Off until the app turns it on; events sent while off are dropped.</summary>
        public static bool enabled { get; set; }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (enabled)
            {
                RecordedEvent.Add(Records, "Unity", customEventName, eventData);
            }
        }
    }
}
