using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using PeldaVex.Views;
using Xamarin.Forms;

namespace PeldaVex.Tests.AppStart
{
    /// <summary>The main view's drawer: choosing one of its menu entries, as a tap on it does.</summary>
    internal static class DrawerMenu
    {
        public static Task Choose(MainView main, string entry) => Device.InvokeOnMainThreadAsync(() =>
        {
            var menu = ShownPages.Descendants(main.Master).OfType<CollectionView>().Single();
            menu.SelectedItem = menu.ItemsSource.Cast<IHaveDisplayName>().Single(item => item.DisplayName == entry);
        });
    }
}
