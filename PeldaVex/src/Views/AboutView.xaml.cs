using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views
{   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutView : ContentPage
    {
        public AboutView ()
        {
            // Loads the compiled XAML; its bindings expect a view model with DisplayName,
            // AboutText, VersionText and OnOpenSourceLicences.
            InitializeComponent ();
        }
    }
}
