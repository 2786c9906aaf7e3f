using System.Linq;
using System.Threading.Tasks;
using PeldaVex.Views;
using Xamarin.Forms;
using Preferences = Xamarin.Essentials.Preferences;

namespace PeldaVex.Tests.AppStart
{
    /// <summary>
    /// The pages of the main view's navigation (its detail): the one on top and the round connect
    /// button of a tab.
    /// </summary>
    internal static class DetailPages
    {
        private static readonly string[] PortKeys = { "SelectedComport", "Comport_AutomaticSelection", "PreviousPort" };

        /// <summary>No port kept in the picker, as in a new process.</summary>
        public static void ForgetPort()
        {
            foreach (var key in PortKeys)
                Preferences.Remove(key);
        }

        /// <summary>Waits until the page on top is a T.</summary>
        public static async Task<T> OnTop<T>(MainView main) where T : Page
        {
            Page top = null;
            await ShownPages.Until(() => (top = ((NavigationPage)main.Detail).CurrentPage) is T, () => $"{typeof(T).Name} was not shown; shown: {top}");
            return (T)top;
        }

        /// <summary>Shows the tab (0 LogView, 1 Configuration) and taps its round connect button.</summary>
        public static async Task Connect(MainView main, int tab)
        {
            var device = await OnTop<DeviceView>(main);
            await Device.InvokeOnMainThreadAsync(() =>
            {
                device.CurrentPage = device.Children[tab];
                ((IButtonController)ShownPages.Descendants(device.Children[tab]).OfType<Forms9Patch.StateButton>().Single()).SendClicked();
            });
        }
    }
}
