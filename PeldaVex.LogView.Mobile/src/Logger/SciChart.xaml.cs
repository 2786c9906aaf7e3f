/*
 * Xamarin.Forms view whose content comes entirely from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile.Logger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SciChart : ContentView
    {
        public SciChart()
        {
            // Builds the XAML-declared elements into this view.
            InitializeComponent();
        }
    }
}
