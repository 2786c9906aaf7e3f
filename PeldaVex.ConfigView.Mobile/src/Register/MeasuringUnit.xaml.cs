/*
 * Supplies the class half of a XAML-defined ContentView and adds no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile.Register
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeasuringUnit : ContentView
    {
        public MeasuringUnit()
        {
            InitializeComponent();
        }
    }
}
