/*
 * Code-behind for a Xamarin.Forms view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PeldaVex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HexCommunicationView : ContentView
    {
        public HexCommunicationView()
        {
            // Builds the elements declared in the XAML; without this call the view stays empty.
            this.InitializeComponent();
        }
    }
}
