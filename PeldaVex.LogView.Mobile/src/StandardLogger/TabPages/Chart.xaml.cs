/*
 * Shows a chart tab page whose interface is built from its XAML, compiled ahead of time, when
 * constructed.
 */
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile.StandardLogger.TabPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chart : ContentPage
    {
        public Chart()
        {
            InitializeComponent();
        }
    }

}
