/*
 * Code-behind for a content view that is built entirely from its compiled XAML markup.
 */
using System.CodeDom.Compiler;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TargetDatesView : ContentView
    {
        public TargetDatesView()
        {
            // Creates the markup's elements and bindings and attaches them to this instance.
            InitializeComponent();
        }
    }
}
