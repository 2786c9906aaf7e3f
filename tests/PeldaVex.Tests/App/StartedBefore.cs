using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

namespace PeldaVex.Tests.AppStart
{
    /// <summary>
    /// Before any test runs: the preferences of this run go to a folder of their own, and an
    /// earlier start of this version is recorded there (a load of Xamarin.Essentials that shares
    /// nothing with this one but the files), so VersionTracking sees neither a first launch ever
    /// nor the first of this version.
    /// </summary>
    internal static class StartedBefore
    {
        [ModuleInitializer]
        internal static void Record()
        {
            var folder = Path.Combine(Path.GetTempPath(), "PeldaVex.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(folder, true);

            var earlierStart = new AssemblyLoadContext("earlier start", isCollectible: true);
            var essentials = earlierStart.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Xamarin.Essentials.dll"));
            essentials.GetType("Xamarin.Essentials.VersionTracking").GetProperty("CurrentVersion").GetValue(null);
            earlierStart.Unload();
        }
    }
}
