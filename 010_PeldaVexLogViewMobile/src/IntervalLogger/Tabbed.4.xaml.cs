using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile.IntervalLogger
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Tabbed : TabbedPage
	{
		
	}
}
