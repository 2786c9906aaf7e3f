/*
 * Code-behind for a build-time compiled XAML page whose constructor only loads its markup.
 */
using PeldaVex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FeedbackView : ContentPage
	{
		public FeedbackView()
		{
			InitializeComponent();
		}
	}
}
