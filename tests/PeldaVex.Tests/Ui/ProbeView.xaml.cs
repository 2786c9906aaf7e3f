using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Tests.Ui.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProbeView : ContentView
    {
        public ProbeView()
        {
            InitializeComponent();
        }
    }
}

namespace PeldaVex.Tests.Ui.Mobile.Probe
{
    /// <summary>The view of ProbeViewModel for the context "Wide".</summary>
    public class Wide : ContentView
    {
    }
}
