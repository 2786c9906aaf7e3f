/*
 * Xamarin.Forms page whose content is defined entirely in its XAML, compiled at build time.
 */
using Metertool.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile.StandardLogger.TabPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Yaxis2 : ContentPage
    {
        public Yaxis2()
        {
            // Loads the page's XAML-declared content.
            InitializeComponent();
        }
    }
}
