/*
 * Empty PropertyChangedBase view model whose constructor does nothing.
 */
using Caliburn.Micro;
using PeldaVex.Mobile.Login.Models;
using Xamarin.Forms;

namespace PeldaVex.ViewModels
{
    class SplashViewModel : PropertyChangedBase
    {

        public SplashViewModel()
        {
        }

    }
}
