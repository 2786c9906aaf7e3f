/*
 * Code-behind that only loads a XAML-defined content view when it is constructed.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StandardTabView : ContentView
    {
        public StandardTabView()
        {
            // Without this call the view would have no content and would render empty.
            InitializeComponent();
        }
    }
}
