/*
 * A Xamarin.Forms content view whose layout is defined in compiled XAML rather than built in code.
 */
using Syncfusion.Data;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IntervalLoggerView : ContentView
    {
        public IntervalLoggerView()
        {
            // Builds the XAML-declared children, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
