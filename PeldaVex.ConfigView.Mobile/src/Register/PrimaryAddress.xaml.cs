/*
 * Code-behind for a ContentView with no logic beyond loading the layout declared in its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile.Register
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrimaryAddress : ContentView
    {
        public PrimaryAddress()
        {
            InitializeComponent();
        }
    }
}
