/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time and loaded on
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile.StandardLogger.TabPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Select : ContentPage
    {
        public Select ()
		{
			InitializeComponent ();
		}
    }
}
