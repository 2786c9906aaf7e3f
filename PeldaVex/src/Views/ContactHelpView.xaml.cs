/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContactHelpView : ContentPage
	{
		public ContactHelpView ()
		{
			// Builds the XAML-declared controls; they are null before this runs.
			InitializeComponent ();
		}
	}
}
