/*
 * A Xamarin.Forms content view whose layout is defined in its compiled XAML.
 */
using Xamarin.Forms.Xaml;
namespace PeldaVex.LogView.Mobile {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogIdRangeSelectionView : global::Xamarin.Forms.ContentView {
        public LogIdRangeSelectionView () {
            // Builds the XAML-defined children; named elements stay null until this runs.
            InitializeComponent ();
        }
    }
}
