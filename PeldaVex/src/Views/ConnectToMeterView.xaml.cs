/*
 * Code-behind for a view that can be embedded in pages and builds its XAML-declared controls when
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectToMeterView : ContentView
    {
        public ConnectToMeterView()
        {
            InitializeComponent();
        }
    }
}
