/*
 * Code-behind for a XAML-compiled view whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Mobile.Common.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MinMaxProgressBar : ContentView
    {
        public MinMaxProgressBar()
        {
            InitializeComponent();
        }
    }
}
