/*
 * Code-behind for a build-time compiled XAML page; its constructor only loads the layout declared
 * in markup.
 */
using PeldaVex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FirstLaunchForCurrentVersionView : ContentPage
	{
		public FirstLaunchForCurrentVersionView()
		{
			InitializeComponent();
		}
	}
}
