/*
 * Code-behind for a Xamarin.Forms view whose layout is defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeterView : ContentView
    {
        public MeterView()
        {
            // Without this call the view stays empty.
            InitializeComponent();
        }
    }
}
