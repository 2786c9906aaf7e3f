/*
 * Code-behind for a Xamarin.Forms page whose whole layout comes from its XAML, compiled at build
 * time and loaded by the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile.StandardLogger.TabPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Table : ContentPage
    {
        public Table()
        {
            InitializeComponent();
        }
    }
}
