/*
 * Code-behind for a XAML content view whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PeldaVex.Mobile.Common;

namespace PeldaVex.ConfigView.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeterView : ContentView
    {
        public MeterView()
        {
            // Skipping this call leaves the view empty.
            InitializeComponent();
        }
    }
}
