/*
 * Code-behind for a page whose content is declared entirely in its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PeldaVex.Mobile.Common.Controls;
using Metertool.Localization;

namespace PeldaVex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppSettingsView : ContentPage
    {
        public AppSettingsView()
        {
            // Builds the controls declared in the XAML before the page is shown.
            InitializeComponent();
        }
    }
}
