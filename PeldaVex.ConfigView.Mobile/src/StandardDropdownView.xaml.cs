/*
 * Code-behind for a XAML-defined content view that adds no behavior beyond loading its markup.
 */
using System.CodeDom.Compiler;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StandardDropdownView : ContentView
    {
        public StandardDropdownView()
        {
            // This must run first so that the named XAML elements exist before anything else uses
            // them.
            InitializeComponent();
        }
    }
}
