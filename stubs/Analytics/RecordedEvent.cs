// Stand-in support shared by the analytics SDK stand-ins (not any SDK's code): one event as an SDK received it, kept
// in that SDK's Recorded list and written to the log as "[Analytics] <sdk> <event> <parameters as JSON>".
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace AnalyticsStandIn
{
    public sealed class RecordedEvent
    {
        public string Sdk { get; }
        public string Name { get; }
        public IReadOnlyDictionary<string, object> Parameters { get; }

        private RecordedEvent(string sdk, string name, IReadOnlyDictionary<string, object> parameters)
        {
            Sdk = sdk;
            Name = name;
            Parameters = parameters;
        }

        internal static void Add(List<RecordedEvent> records, string sdk, string name, IDictionary<string, object> parameters)
        {
            var copy = parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters);
            records.Add(new RecordedEvent(sdk, name, copy));
            Debug.Log("[Analytics] " + sdk + " " + name + " " + JsonConvert.SerializeObject(copy));
        }
    }
}
