/*
 * Code-behind for a Xamarin.Forms view whose layout comes entirely from compiled XAML.
 */
using Metertool.Localization;

using PeldaVex.LogView.Common;
using PeldaVex.LogView.Mobile.Controls;
using PeldaVex.Mobile.Common.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile
{	
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class DateTimeRangeSelectionView : ContentView
	{	
		public DateTimeRangeSelectionView ()
		{
			// Builds the XAML-declared elements, which are unavailable until this call returns.
			InitializeComponent ();
		}
	}
}
