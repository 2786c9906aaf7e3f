/*
 * Code-behind for a popup page whose XAML layout is compiled at build time and loaded when the
 * page is constructed.
 */
using Metertool.Localization;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Common.ViewModels.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RateAppView : PopupPage
    {
        public RateAppView()
        {
            // Builds the page's visual tree from the XAML, so named elements are usable only after
            // this call.
            InitializeComponent();
        }
    }
}
