/*
 * A resource dictionary whose entries come from its build-compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Mobile.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DefaultTheme : ResourceDictionary
	{
		public DefaultTheme()
		{
			// Loads the XAML-defined resources; without this call the dictionary stays empty.
			InitializeComponent();
		}
	}
}
