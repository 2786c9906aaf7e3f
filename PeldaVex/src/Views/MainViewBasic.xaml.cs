/*
 * Code-behind for a full page whose content is declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainViewBasic : ContentPage
    {
        public MainViewBasic()
        {
            // Loads the page's XAML-declared content.
            InitializeComponent();
        }
    }
}
