/*
 * Code-behind for a content view whose XAML markup is compiled at build time.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterView : ContentView
    {
        public RegisterView()
        {
            // Builds the view's child elements from its XAML so they exist once construction ends.
            InitializeComponent();
        }
    }
}
