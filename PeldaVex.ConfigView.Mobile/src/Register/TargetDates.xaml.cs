/*
 * Code-behind for a XAML view; the constructor only loads its compiled markup, adding no
 * behaviour.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile.Register
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TargetDates : ContentView
    {
        public TargetDates()
        {
            InitializeComponent();
        }
    }
}
