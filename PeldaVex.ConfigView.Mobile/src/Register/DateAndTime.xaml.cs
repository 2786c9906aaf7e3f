/*
 * Hosts a ContentView defined in XAML; the attribute has that markup compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile.Register
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DateAndTime : ContentView
    {
        public DateAndTime()
        {
            InitializeComponent();
        }
    }
}
