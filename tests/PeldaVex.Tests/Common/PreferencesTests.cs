using System.IO;
using System.Runtime.Loader;
using Xunit;

namespace PeldaVex.Tests.CommonLayer
{
    [Collection("Forms")]
    public class PreferencesTests
    {
        /// <summary>
        /// The next start is a fresh load of PeldaVex.Common and Xamarin.Essentials, which shares no
        /// state with this one but the preference file.
        /// </summary>
        [Fact]
        public void CounterSetInOneStartIsReadInTheNext()
        {
            int before = PeldaVex.Common.Preferences.LogViewConnectCounter;
            PeldaVex.Common.Preferences.LogViewConnectCounter = before + 1;

            var nextStart = new AssemblyLoadContext("next start", isCollectible: true);
            try
            {
                nextStart.LoadFromAssemblyPath(Path.Combine(System.AppContext.BaseDirectory, "Xamarin.Essentials.dll"));
                var common = nextStart.LoadFromAssemblyPath(Path.Combine(System.AppContext.BaseDirectory, "PeldaVex.Common.dll"));
                var preferences = common.GetType("PeldaVex.Common.Preferences");
                Assert.NotEqual(typeof(PeldaVex.Common.Preferences), preferences);

                Assert.Equal(before + 1, preferences.GetProperty("LogViewConnectCounter").GetValue(null));
            }
            finally
            {
                nextStart.Unload();
                PeldaVex.Common.Preferences.LogViewConnectCounter = before;
            }
        }
    }
}
