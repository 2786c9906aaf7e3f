/*
 * Code-behind for a XAML ContentView whose constructor only builds the declared elements.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyAbleRegisterView : ContentView
    {
        public VerifyAbleRegisterView()
        {
            // Named elements from the XAML stay null until this call runs.
            InitializeComponent();
        }
    }
}
