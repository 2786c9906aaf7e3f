/*
 * Code-behind for a page that only loads its compiled XAML layout and adds no behaviour.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class MyMidenoLoginView : ContentPage
  {
    public MyMidenoLoginView()
    {
      InitializeComponent();
    }
  }
}
