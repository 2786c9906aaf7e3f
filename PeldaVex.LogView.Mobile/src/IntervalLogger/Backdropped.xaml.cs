/*
 * Code-behind for a Syncfusion backdrop page whose layout is defined in the paired, compiled XAML.
 */
using Syncfusion.XForms.Backdrop;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile.IntervalLogger
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Backdropped : SfBackdropPage
	{
		public Backdropped ()
		{
			// Builds the controls declared in the XAML; without this call the page shows nothing.
			InitializeComponent ();
		}
	}
}
