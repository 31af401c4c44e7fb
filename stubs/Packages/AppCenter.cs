// Stand-in for Microsoft.AppCenter (with .Analytics and .Crashes): nothing is sent anywhere.
// Start, the custom properties and the tracked events are kept in memory, where they can be read.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly object gate = new object();

        public static string AppSecret { get; private set; }

        public static IReadOnlyList<Type> Services { get; private set; } = new Type[0];

        public static Dictionary<string, string> CustomPropertyValues { get; } = new Dictionary<string, string>();

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            Services = services ?? new Type[0];
        }

        public static void SetCustomProperties(CustomProperties properties)
        {
            lock (gate)
            {
                foreach (var pair in properties.Values)
                    CustomPropertyValues[pair.Key] = pair.Value;
            }
        }
    }

    public class CustomProperties
    {
        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();

        public void Set(string key, string value)
        {
            Values[key] = value;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class TrackedEvent
    {
        public string Name { get; set; }
        public Dictionary<string, string> Properties { get; set; }
    }

    public static class Analytics
    {
        // Every tracked event, oldest first.
        public static List<TrackedEvent> Events { get; } = new List<TrackedEvent>();

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var copy = properties == null ? new Dictionary<string, string>() : new Dictionary<string, string>(properties);
            lock (Events)
                Events.Add(new TrackedEvent { Name = name, Properties = copy });
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    // Only named as a service for AppCenter.Start.
    public static class Crashes
    {
    }
}
