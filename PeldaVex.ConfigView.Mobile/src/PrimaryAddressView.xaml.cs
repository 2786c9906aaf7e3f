/*
 * Code-behind whose constructor loads the view's build-time-compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrimaryAddressView : ContentView
    {
        public PrimaryAddressView()
        {
            // Must run before any named child control is accessed.
            InitializeComponent();
        }
    }
}
