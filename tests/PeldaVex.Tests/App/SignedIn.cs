using System;
using System.Threading.Tasks;
using Keystone.Ports;
using PeldaVex.Host;
using PeldaVex.Mobile.Login;
using PeldaVex.Mobile.Login.Models;
using PeldaVex.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using XFPINView;

namespace PeldaVex.Tests.AppStart
{
    /// <summary>
    /// A start with a user stored: the licence accepted on its page, then signed in with the PIN: the main view.
    /// Forget removes what it stored.
    /// </summary>
    internal static class SignedIn
    {
        public const string UserId = "user-7";
        public const string Pin = "1234";
        private static readonly string[] Keys =
            { "GeneralLicensingConditionsAccepted", "storedHash", "userId", "userName", "LoginTime", "LogInAttemptCounter" };

        public static async Task<(App App, MainView Main)> Start()
        {
            StoreUser();
            var app = HostApp.Start();
            // The start is behind the licence check: until accepted in this run, the test accepts the terms on their page.
            Page first = null;
            await ShownPages.Until(() => (first = app.MainPage is NavigationPage navigation ? navigation.CurrentPage : app.MainPage) is AcceptGeneralLicensingConditionsView || first is PincodePage);
            if (first is AcceptGeneralLicensingConditionsView licence)
                await ShownPages.Tap(licence, Metertool.Localization.Resources.Accept);
            var pinPage = await ShownPages.Shown<PincodePage>(app);
            await Device.InvokeOnMainThreadAsync(() => pinPage.FindByName<PINView>("pintest").PINValue = Pin);
            return (app, await ShownPages.Shown<MainView>(app));
        }

        /// <summary>The user and the hash of the PIN, as a sign-in with PIN set-up stores them.</summary>
        public static void StoreUser()
        {
            Preferences.Set("userId", UserId);
            Preferences.Set("userName", "Test User");
            Preferences.Set("storedHash", Convert.ToBase64String(PasswordHash.GenerateSaltedHash(UserId, Pin)));
        }

        public static void Forget()
        {
            foreach (var key in Keys)
                Preferences.Remove(key);
            ForgetPort();
            while (Dialogs.Answers.TryDequeue(out _))
            {
            }
        }

        /// <summary>As a new process: no port chosen and none kept in the picker.</summary>
        public static void ForgetPort()
        {
            PeldaVex.Common.ComportPicker.CurrentPort = null;
            PeldaVex.Common.ComportPicker.AutoFindPort = false;
            typeof(PeldaVex.Common.ComportPicker).GetProperty(nameof(PeldaVex.Common.ComportPicker.PortImplementation)).SetValue(null, default((string, INativeSerial)));
        }
    }
}
