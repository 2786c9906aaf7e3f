/*
 * Code-behind whose constructor loads the view's compiled XAML layout.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TOffsetView : ContentView
    {
        public TOffsetView()
        {
            // Because of XamlCompilation, errors in this view's markup appear at build time rather
            // than here.
            InitializeComponent();
        }
    }
}
