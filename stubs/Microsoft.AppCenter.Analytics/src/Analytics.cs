// Stands in for App Center Analytics: keeps the tracked events in memory instead of sending them.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        private static readonly List<KeyValuePair<string, IDictionary<string, string>>> Events = new List<KeyValuePair<string, IDictionary<string, string>>>();

        /// <summary>The events tracked while Analytics was started and App Center enabled.</summary>
        public static IReadOnlyList<KeyValuePair<string, IDictionary<string, string>>> TrackedEvents
        {
            get { lock (Events) return Events.ToArray(); }
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!AppCenter.IsCollecting(typeof(Analytics)))
                return;
            lock (Events)
                Events.Add(new KeyValuePair<string, IDictionary<string, string>>(name, properties == null ? null : new Dictionary<string, string>(properties)));
        }
    }
}
