/*
 * Code-behind for an embeddable view whose layout lives in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MC603SetupView : ContentView
    {
        public MC603SetupView()
        {
            // Builds the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
