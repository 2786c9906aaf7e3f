// Stands in for App Center Crashes: writes the reported errors to stderr instead of sending them.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (!AppCenter.IsEnabledAsync().Result)
                return;
            Console.Error.WriteLine("Crashes.TrackError: " + exception);
        }
    }
}
