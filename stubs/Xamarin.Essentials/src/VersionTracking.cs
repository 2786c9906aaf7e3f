// Stands in for Xamarin.Essentials.VersionTracking: the versions seen are kept in their own preference file, so Preferences.Clear leaves them.
using System.Linq;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        private const string VersionsKey = "VersionTracking.Versions";
        private static readonly PreferenceFile Store = new PreferenceFile("versiontracking");

        /// <summary>
        /// The first use in a run compares the running version with those stored and then adds it.
        /// </summary>
        static VersionTracking()
        {
            CurrentVersion = Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3) ?? "1.0";
            var versions = (Store.Get(VersionsKey) ?? "").Split('|').Where(v => v != "").ToList();
            IsFirstLaunchEver = versions.Count == 0;
            IsFirstLaunchForCurrentVersion = !versions.Contains(CurrentVersion);
            if (IsFirstLaunchForCurrentVersion)
            {
                versions.Add(CurrentVersion);
                Store.Set(VersionsKey, string.Join("|", versions));
            }
        }

        public static void Track()
        {
        }

        public static bool IsFirstLaunchEver { get; }

        public static bool IsFirstLaunchForCurrentVersion { get; }

        public static string CurrentVersion { get; }
    }
}
