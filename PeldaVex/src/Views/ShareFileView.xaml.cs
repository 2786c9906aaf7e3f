/*
 * Backs a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ShareFileView : ContentPage
	{
		public ShareFileView()
		{
			// Builds the controls declared in the page's XAML.
			InitializeComponent();
		}
	}
}
