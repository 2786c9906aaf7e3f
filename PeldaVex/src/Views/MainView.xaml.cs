/*
 * Code-behind for a master-detail page whose markup is compiled from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainView : MasterDetailPage
    {
        public MainView()
        {
            // Builds the page's controls from that XAML.
            InitializeComponent();
        }
    }
}
