/*
 * Defines the history log page as a Xamarin.Forms content page whose XAML is compiled.
 */
#pragma warning disable 1591

namespace PeldaVex.Views {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class HistoryLogView : global::Xamarin.Forms.ContentPage {
        
        
        public HistoryLogView() {
            // Builds the controls declared in the XAML; without this call the page shows nothing.
            this.InitializeComponent();
        }
    }
}
