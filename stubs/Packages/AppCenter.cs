// Stand-in for Microsoft.AppCenter (with .Analytics and .Crashes), a telemetry service: nothing is
// sent or kept, so each call does nothing.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
        }

        public static void SetCustomProperties(CustomProperties properties)
        {
        }
    }

    public class CustomProperties
    {
        public void Set(string key, string value)
        {
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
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
