/*
 * Only loads this ContentView's XAML, which is compiled at build time rather than parsed at
 * runtime.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile.Register
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlowSensorPosition : ContentView
    {
        public FlowSensorPosition()
        {
            InitializeComponent();
        }
    }
}
