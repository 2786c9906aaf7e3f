/*
 * Holds the signed-in User for binding and handles logout: Logout calls LoginMaster.Logout first,
 * then asks the App to show the login view.
 */
using Caliburn.Micro;
using PeldaVex.Mobile.Login.Helpers;
using PeldaVex.Mobile.Login.Models;
using Xamarin.Forms;

namespace PeldaVex.ViewModels
{
    public class UserViewModel : PropertyChangedBase
    {

        App _application;
        User _user;

        public User User
        {
            get => _user;
            // Caliburn's Set notifies only when a different User is assigned.
            set => Set(ref _user, value);
        }

        public UserViewModel(User user, App application)
        {
            User = user;
            _application = application;
        }

        public void Logout()
        {
            LoginMaster.Logout();
            _application.ShowLogin();
        }
    }
}
