/*
 * Code-behind for a XAML resource dictionary, whose constructor loads its compiled resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Mobile.Login
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginTheme : ResourceDictionary
    {
        public LoginTheme()
        {
            // Without this call the dictionary holds none of its XAML-declared entries.
            InitializeComponent();
        }
    }
}
