/*
 * Code-behind for a ContentView whose layout comes from compiled XAML, loaded when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DateAndTimeView : ContentView
    {
        public DateAndTimeView()
        {
            // Without this call the view has none of its XAML-declared children.
            InitializeComponent();
        }
    }
}
