/*
 * Code-behind for a Syncfusion backdrop page whose layout lives in compiled XAML; the constructor
 * only loads that markup.
 */
using PeldaVex.LogView.Mobile.StandardLogger;
using Forms9Patch;
using Syncfusion.XForms.Backdrop;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.WindowsSpecific;
using Syncfusion.SfDataGrid.XForms;

namespace PeldaVex.LogView.Mobile.StandardLogger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Backdropped : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        public Backdropped()
        {
            // Builds the XAML-declared elements; any code added here that touches them must come
            // after this call.
            InitializeComponent();
        }
    }
}
