/*
 * Keeps the signed-in user's details and session markers in Xamarin.Essentials preferences and
 * builds the login or pincode page. Each page factory overwrites the shared static
 * mloginSuccessCallback with its argument, so the last factory called decides which callback is
 * held. A user counts as stored only when both the "storedHash" and "userId" keys exist.
 */
using PeldaVex.Mobile.Login.Models;
using System.Threading.Tasks;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PeldaVex.Mobile.Login.Helpers
{
    public static class LoginMaster
    {
        public static Func<User, Task> mloginSuccessCallback;


        public static Action RestartLogin { get; set; }


        public static bool CheckForUser()
        {

            if (Preferences.ContainsKey("storedHash") && Preferences.ContainsKey("userId"))
            {
                return true;

            }

            return false;
        }

        /// <summary>
        /// Removes both keys that CheckForUser tests, so CheckForUser returns false afterwards;
        /// "userName" and "LoginTime" stay in place.
        /// </summary>
        public static void Logout()
        {
            Preferences.Remove("storedHash");
            Preferences.Remove("userId");
            Preferences.Remove("userEmail");
            Preferences.Remove("tenantName");
        }

        /// <summary>
        /// Missing keys come back as empty strings, so a User is returned even when nothing is
        /// saved.
        /// </summary>
        public static User GetLoggedInUser()
        {
            return new User(Preferences.Get("userName", ""), Preferences.Get("userId", ""), Preferences.Get("userEmail", ""), Preferences.Get("tenantName", ""));

        }

        public static Page GetLoginPage(Func<User, Task> loginSuccessCallback)
        {
            mloginSuccessCallback = loginSuccessCallback;

            return new LoginPage();
        }

        public static Page GetPincodePage(Func<User, Task> loginSuccessCallback)
        {
            mloginSuccessCallback = loginSuccessCallback;

            return new PincodePage();
        }


        /// <summary>
        /// Does not write "storedHash", so when that key is absent this call alone does not make
        /// CheckForUser return true.
        /// </summary>
        public static void SaveUser(string userId, string userName, string userEmail)
        {
            Preferences.Set("userId", userId);
            Preferences.Set("userName", userName);
            Preferences.Set("userEmail", userEmail);
        }

        public static bool UserNeedToEnterPin()
        {
            // With no stored LoginTime the default is two hours ago, so the check returns true.
            // For example, after a login at 10:00 a pin is needed again from 11:00 on.
            var loginTime = Preferences.Get("LoginTime", DateTime.Now.AddHours(-2));

            return loginTime.AddHours(1) <= DateTime.Now;
        }

        public static Func<object> activity;

    }
}
