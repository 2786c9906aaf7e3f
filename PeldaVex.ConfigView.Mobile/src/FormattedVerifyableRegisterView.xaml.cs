/*
 * Code-behind for a build-time compiled XAML content view, with no logic beyond construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class FormattedVerifyableRegisterView : ContentView
    {
        public FormattedVerifyableRegisterView()
        {
            // Creates the controls declared in its XAML.
            InitializeComponent();
        }
    }
}
