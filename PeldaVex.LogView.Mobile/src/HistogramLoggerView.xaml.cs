using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile
{
    /// <summary>
    /// The view Caliburn finds for PeldaVex.LogView.HistogramLoggerViewModel (no context).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistogramLoggerView : ContentView
    {
        public HistogramLoggerView()
        {
            InitializeComponent();
        }
    }
}
