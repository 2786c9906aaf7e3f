using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile
{
    /// <summary>
    /// The view Caliburn finds for PeldaVex.ConfigView.ConfigurationViewModel; everything is bound in
    /// XAML.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfigurationView : ContentPage
    {
        public ConfigurationView()
        {
            InitializeComponent();
        }
    }
}
