/*
 * Code-behind for an embeddable Xamarin.Forms view whose layout is declared in XAML.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views.ConnectToMeter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailView : ContentView
    {
        public DetailView()
        {
            // Loads the XAML layout; named elements stay null before this.
            InitializeComponent();
        }
    }
}
