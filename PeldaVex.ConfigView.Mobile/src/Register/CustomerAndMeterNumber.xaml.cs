/*
 * Code-behind for a reusable ContentView whose whole layout is declared in its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile.Register
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerAndMeterNumber : ContentView
    {
        public CustomerAndMeterNumber()
        {
            InitializeComponent();
        }
    }
}
