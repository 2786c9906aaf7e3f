/*
 * Code-behind for a Xamarin.Forms page that adds no logic: its constructor only builds the layout
 * declared in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile.StandardLogger.TabPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Yaxis1 : ContentPage
    {
        public Yaxis1()
        {
            InitializeComponent();
        }
    }
}
