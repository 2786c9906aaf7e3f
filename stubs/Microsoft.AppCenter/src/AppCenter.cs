// Stands in for App Center's SDK core (start with services, switch telemetry on or off).
using System;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static volatile bool _enabled = true;

        /// <summary>Starts the given services (typeof(Analytics), typeof(Crashes)); nothing is sent from here.</summary>
        public static void Start(string appSecret, params Type[] services)
        {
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
    }
}
