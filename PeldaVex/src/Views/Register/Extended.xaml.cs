/*
 * Code-behind for a full navigable page rather than an embedded view, laid out in XAML.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views.Register
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Extended : ContentPage
    {
        public Extended()
        {
            // Populates the page content from its XAML definition.
            InitializeComponent();
        }
    }
}
