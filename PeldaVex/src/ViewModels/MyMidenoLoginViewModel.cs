/*
 * Login form state: the Username and Password setters also raise a change for CanLogin, which
 * Caliburn uses to enable Login only while both are non-empty. Login checks no credentials; it
 * only asks the injected App to show the main view.
 */
using Caliburn.Micro;
using PeldaVex.Mobile.Login.Models;
using Xamarin.Forms;

namespace PeldaVex.ViewModels
{
    public class MyMidenoLoginViewModel : PropertyChangedBase
    {

        App _app;

        public MyMidenoLoginViewModel(App app)
        {
            _app = app;
        }

        string _username;
        public string Username
        {
            get => _username;
            set
            {
                Set(ref _username, value);
                // CanLogin is computed, so it needs this explicit notification to refresh the
                // button.
                NotifyOfPropertyChange(() => CanLogin);
            }
        }

        string _password;
        public string Password
        {
            get => _password;
            set
            {
                Set(ref _password, value);
                NotifyOfPropertyChange(() => CanLogin);
            }
        }

        public bool CanLogin
        {
            get
            {
                return !string.IsNullOrEmpty(_username) && !string.IsNullOrEmpty(_password);
            }
        }

        public void Login()
        {
            _app.ShowMainView();
        }
    }
}
