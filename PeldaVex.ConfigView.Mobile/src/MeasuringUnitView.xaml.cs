/*
 * A Xamarin.Forms content view whose layout comes entirely from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeasuringUnitView : ContentView
    {
        public MeasuringUnitView()
        {
            // Builds the XAML-declared content; named elements stay null until this call.
            InitializeComponent();
        }
    }
}
