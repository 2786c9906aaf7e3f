/*
 * Code-behind for a Xamarin.Forms tabbed page whose XAML is compiled at build time.
 */
using PeldaVex.LogView.Mobile.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile.IntervalLogger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Tabbed : TabbedPage
    {
        public Tabbed()
        {
            // Builds the page's tabs and children from its XAML; they are unavailable before this
            // call.
            this.InitializeComponent();
        }
    }
}
