/*
 * Code-behind for a Xamarin.Forms view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterView : ContentView
    {
        public RegisterView()
        {
            // Builds the elements declared in XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
