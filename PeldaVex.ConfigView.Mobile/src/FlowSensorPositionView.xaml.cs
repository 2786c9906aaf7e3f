/*
 * Code-behind for a XAML-defined content view; it adds no behavior of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class FlowSensorPositionView : ContentView
    {
		public FlowSensorPositionView()
        {
            // Builds the controls declared in the view's XAML.
            InitializeComponent();
        }
    }
}
