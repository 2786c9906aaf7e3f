/*
 * Code-behind for a Xamarin.Forms view whose layout is declared in XAML and compiled at build
 * time.
 */
using PeldaVex.Common.ViewModels;
using PeldaVex.Mobile.Common.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubscriptionsView : ContentView
    {
        public SubscriptionsView ()
        {
            // Builds the elements declared in the XAML; without this call the view would be empty.
            InitializeComponent ();
        }
    }
}
