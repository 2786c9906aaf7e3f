/*
 * Code-behind for a reusable XAML-compiled content view with no behavior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace PeldaVex.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityLogGroupView : ContentView {
        public ActivityLogGroupView() {
            // Creates the view's child elements from its XAML.
            InitializeComponent();
        }
    }
}
