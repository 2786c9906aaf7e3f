// Stands in for App Center's SDK core (start with services, switch telemetry on or off).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

[assembly: InternalsVisibleTo("Microsoft.AppCenter.Analytics")]
[assembly: InternalsVisibleTo("Microsoft.AppCenter.Crashes")]

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly HashSet<Type> StartedServices = new HashSet<Type>();
        private static volatile bool _enabled = true;

        /// <summary>
        /// Starts the given services (typeof(Analytics), typeof(Crashes)); until then they record
        /// nothing, as App Center ignores calls to services that were not started.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            lock (StartedServices)
                StartedServices.UnionWith(services);
        }

        public static Task<bool> IsEnabledAsync()
        {
            return Task.FromResult(_enabled);
        }

        public static Task SetEnabledAsync(bool enabled)
        {
            _enabled = enabled;
            return Task.CompletedTask;
        }

        /// <summary>Whether a service was started and App Center is enabled.</summary>
        internal static bool IsCollecting(Type service)
        {
            lock (StartedServices)
                return _enabled && StartedServices.Contains(service);
        }
    }
}
