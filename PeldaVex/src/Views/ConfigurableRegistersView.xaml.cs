/*
 * Code-behind for a page that only builds its XAML-declared controls when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfigurableRegistersView : ContentPage
    {
        public ConfigurableRegistersView()
        {
            InitializeComponent();
        }
    }
}
