// Stands in for App Center Crashes: keeps the reported errors in memory and writes them to stderr.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        private static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>The errors reported while Crashes was started and App Center enabled.</summary>
        public static IReadOnlyList<Exception> TrackedErrors
        {
            get { lock (Errors) return Errors.ToArray(); }
        }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (!AppCenter.IsCollecting(typeof(Crashes)))
                return;
            lock (Errors)
                Errors.Add(exception);
            Console.Error.WriteLine("Crashes.TrackError: " + exception);
        }
    }
}
