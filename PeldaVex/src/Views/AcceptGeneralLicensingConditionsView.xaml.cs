/*
 * Code-behind for a XAML-compiled page, adding no behavior of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AcceptGeneralLicensingConditionsView : ContentPage {
        public AcceptGeneralLicensingConditionsView() {
            // Builds the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
