/*
 * Code-behind for a reusable view that a page embeds, laid out in XAML.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views.Register
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Date : ContentView
    {
        public Date()
        {
            // Builds the XAML-declared children into this instance.
            InitializeComponent();
        }
    }
}
