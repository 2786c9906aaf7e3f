/*
 * Code-behind for an embeddable Xamarin.Forms view whose layout is declared in XAML.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views.ConnectToMeter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterView : ContentView
    {
        public MasterView()
        {
            // Must run before touching any XAML-named child element.
            InitializeComponent();
        }
    }
}
