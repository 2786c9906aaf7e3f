/*
 * Empty Caliburn Screen with no members beyond a parameterless constructor.
 */
using Caliburn.Micro;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace PeldaVex.ViewModels
{
    public class ShareFileViewModel : Screen
    {
        public ShareFileViewModel()
        {

        }
    }
}
