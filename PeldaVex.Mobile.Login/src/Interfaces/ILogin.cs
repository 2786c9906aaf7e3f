/*
 * Declares login operations for a user record: checking for a stored user, saving and fetching it,
 * and building the login and pincode pages.
 */
using PeldaVex.Mobile.Login.Models;
using System;
using Xamarin.Forms;

namespace PeldaVex.Mobile.Login.Interfaces
{
    public interface ILogin
    {
        bool CheckForUser();
        User GetLoggedInUser();
        void SaveUser(string userId, string userName, string userEmail);
        Page GetLoginPage();
        Page GetPincodePage(Action<User> loginSuccessCallback);
    }
}
