// Stand-in for Unity Analytics (UnityEngine.Analytics): sends nothing; each custom event is recorded in
// Analytics.Events and logged with Debug.Log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        TooManyItems,
        SizeLimitReached,
        TooManyRequests,
        InvalidData,
        UnsupportedPlatform
    }

    public class RecordedEvent
    {
        public string name;
        public Dictionary<string, object> data;
        public AnalyticsResult result;
    }

    public static class Analytics
    {
        // Unity Analytics takes at most 10 parameters in one custom event.
        private const int MaxParameters = 10;

        public static readonly List<RecordedEvent> Events = new List<RecordedEvent>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Dictionary<string, object> data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            AnalyticsResult result = string.IsNullOrEmpty(customEventName) ? AnalyticsResult.InvalidData
                : data.Count > MaxParameters ? AnalyticsResult.TooManyItems : AnalyticsResult.Ok;
            Events.Add(new RecordedEvent { name = customEventName, data = data, result = result });
            Debug.Log("[Analytics] " + customEventName + " {" + string.Join(", ", data.Select(kv => kv.Key + ": " + kv.Value)) + "} " + result);
            return result;
        }
    }
}
