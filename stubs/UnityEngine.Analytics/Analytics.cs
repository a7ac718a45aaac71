// Stand-in for Unity Analytics (UnityEngine.Analytics): sends nothing; each custom event is logged with
// Debug.Log, with the result it gets.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        TooManyItems,
        InvalidData
    }

    public static class Analytics
    {
        // Unity Analytics takes at most 10 parameters in one custom event.
        private const int MaxParameters = 10;

        // InvalidData for an event without a name, TooManyItems for more than MaxParameters parameters.
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            IDictionary<string, object> data = eventData ?? new Dictionary<string, object>();
            AnalyticsResult result = string.IsNullOrEmpty(customEventName) ? AnalyticsResult.InvalidData
                : data.Count > MaxParameters ? AnalyticsResult.TooManyItems : AnalyticsResult.Ok;
            Debug.Log("[Analytics] " + customEventName + " {" + string.Join(", ", data.Select(kv => kv.Key + ": " + kv.Value)) + "} " + result);
            return result;
        }
    }
}
