/*
 * Code-behind for a ContentView whose children are declared in XAML, compiled at build time and
 * created by the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerAndMeterNumberView : ContentView
    {
        public CustomerAndMeterNumberView()
        {
            InitializeComponent();
        }
    }
}
