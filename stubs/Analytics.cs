// Stand-in for Unity Analytics (UnityEngine.Analytics): each event is printed with its values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics {
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, InvalidData }

    public static class Analytics {
        /// <summary>
        /// Only prints the event and always returns Ok; Unity's CustomEvent queues it to be sent
        /// and can return other results, such as NotInitialized or InvalidData.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null) {
            string values = eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Console.WriteLine("Analytics: " + customEventName + values);
            return AnalyticsResult.Ok;
        }
    }

    public static class AnalyticsEvent {
        public static AnalyticsResult LevelStart(string levelName, IDictionary<string, object> eventData = null) =>
            Send("level_start", levelName, eventData);
        public static AnalyticsResult LevelFail(string levelName, IDictionary<string, object> eventData = null) =>
            Send("level_fail", levelName, eventData);
        public static AnalyticsResult LevelComplete(string levelName, IDictionary<string, object> eventData = null) =>
            Send("level_complete", levelName, eventData);

        static AnalyticsResult Send(string eventName, string levelName, IDictionary<string, object> eventData) {
            var values = new Dictionary<string, object> { { "level_name", levelName } };
            if (eventData != null) foreach (var p in eventData) values[p.Key] = p.Value;
            return Analytics.CustomEvent(eventName, values);
        }
    }
}
