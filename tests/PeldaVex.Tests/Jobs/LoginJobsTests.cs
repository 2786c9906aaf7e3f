/*
 * Drives the sign-in flow of the host app from start-up: licence terms, change log, sign-in with
 * PIN set-up, PIN unlock, lock-out after wrong PINs, PIN reset, resume timeout and logout. Most
 * tests start the app through HostApp.Start and wait for pages with Shown; the two first-start
 * tests go through SeparateStart and SeparateStart.StartedBefore instead. The sign-in's result
 * comes from environment variables set by SignInAs, and confirmation dialogs take their answers
 * from Dialogs.Answers. Dispose, which the constructor also calls, removes the stored preferences,
 * the restart callback, the queued answers and those variables, so test order does not matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeldaVex.Host;
using PeldaVex.Mobile.Login;
using PeldaVex.Mobile.Login.Helpers;
using PeldaVex.Tests.AppStart;
using PeldaVex.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using XFPINView;
using Xunit;
using static PeldaVex.Tests.AppStart.ShownPages;
using Attempts = PeldaVex.Mobile.Login.Common.Preferences;
using Licence = PeldaVex.LogView.Common.Preferences;
using Res = Metertool.Localization.Resources;

namespace PeldaVex.Tests.Jobs
{
    /// <summary>
    /// Licence terms, change log, sign-in with PIN set-up, PIN unlock, PIN reset and logout, from
    /// the host's start. Each test starts with none of the sign-in's preferences and, as a new
    /// process would, no restart callback.
    /// </summary>
    [Collection("Forms")]
    public class LoginJobsTests : IDisposable
    {
        /// <summary>
        /// The same user id that SignedIn stores, so a fresh sign-in can match the stored user.
        /// </summary>
        private const string UserId = SignedIn.UserId;
        /// <summary>
        /// The preferences that hold the licence acceptance, the PIN hash, the user's profile, the
        /// sign-in time and the wrong-PIN counter; removing them gives a first start.
        /// </summary>
        private static readonly string[] StartKeys =
            { "GeneralLicensingConditionsAccepted", "storedHash", "userId", "userName", "userEmail", "tenantName", "LoginTime", "LogInAttemptCounter" };
        /// <summary>
        /// The sign-in's inputs in these tests: the user, name, email and tenant, plus REFUSE,
        /// which makes the sign-in fail with the given error.
        /// </summary>
        private static readonly string[] SignIn =
            { "PELDAVEX_SIGNIN_USER", "PELDAVEX_SIGNIN_NAME", "PELDAVEX_SIGNIN_EMAIL", "PELDAVEX_SIGNIN_TENANT", "PELDAVEX_SIGNIN_REFUSE" };

        public LoginJobsTests() => Dispose();

        public void Dispose()
        {
            foreach (var key in StartKeys)
                Preferences.Remove(key);
            // RestartLogin is static, so a callback set by one test's app would otherwise outlive
            // that test.
            LoginMaster.RestartLogin = null;
            Dialogs.Answers.Clear();
            foreach (var setting in SignIn)
                Environment.SetEnvironmentVariable(setting, null);
        }

        /// <summary>A fresh install shows the licence; Accept leads on to this version's change log.</summary>
        [Fact]
        public async Task FirstStartShowsTheLicenceThenTheChangeLog()
        {
            SeparateStart.StartedBefore();
            var start = new SeparateStart();
            // Shown takes the page type's full name and returns the page's texts, as the
            // change-log check below uses them.
            await start.Shown(typeof(AcceptGeneralLicensingConditionsView).FullName);

            await start.Tap(Res.LicensingConditions);
            // Only the end of the launched URI is checked, and it is read through the separate
            // start's static LastUri.
            Assert.EndsWith("UN_General_Licensing_Conditions_for_software.pdf",
                start.Static("Xamarin.Essentials", "Xamarin.Essentials.Launcher", "LastUri").ToString());
            // Opening the licence does not accept it; only Accept sets the flag and moves on to
            // the change log.
            Assert.False(Licence.GeneralLicensingConditionsAccepted);

            await start.Tap(Res.Accept);
            await start.Shown(typeof(FirstLaunchForCurrentVersionView).FullName);
            Assert.True(Licence.GeneralLicensingConditionsAccepted);
        }

        /// <summary>An update: the licence was accepted under an earlier version.</summary>
        [Fact]
        public async Task FirstStartOfANewVersionShowsTheChangeLogThenTheSignIn()
        {
            Licence.GeneralLicensingConditionsAccepted = true;
            SeparateStart.StartedBefore("0.9.0.0");
            var start = new SeparateStart();

            var changeLog = await start.Shown(typeof(FirstLaunchForCurrentVersionView).FullName);
            Assert.Contains(changeLog, text => text.StartsWith("This version (1.1.1)"));

            await start.Tap(Res.OK);
            await start.Shown(typeof(LoginPage).FullName);
        }

        /// <summary>The next start unlocks with the PIN set up.</summary>
        [Fact]
        public async Task SignInSetsUpThePinAndOpensTheMainViewWithTheUser()
        {
            SignInAs("b2c/user-42", "Ada Lovelace");
            var app = HostApp.Start();
            var login = await Shown<LoginPage>(app);

            await Tap(login, Res.Login);
            var setup = await Shown<PincodeSetupPage>(app);
            // The profile from the sign-in variables is stored right after sign-in, before any PIN
            // is set.
            Assert.Equal("ada@example.org", Preferences.Get("userEmail", null));
            Assert.Equal("Acme Heating", Preferences.Get("tenantName", null));

            await EnterPins(setup, "2468", "2468");
            await Tap(setup, Res.Next);

            var main = await Shown<MainView>(app);
            // The user's name appears among the drawer's texts once the main view has loaded it.
            await Until(() => Pages.VisibleTexts(main.Master).Contains("Ada Lovelace"));
            // A second HostApp.Start acts as the next start: it asks for the PIN just set, and the
            // right PIN opens the main view.
            app = HostApp.Start();
            await EnterPin(await Shown<PincodePage>(app), "2468");
            await Shown<MainView>(app);
        }

        [Fact]
        public async Task DifferentPinsAtSetUpShowTheMessageAndStoreNoPin()
        {
            SignInAs(UserId, "Test User");
            var app = HostApp.Start();
            await Tap(await Shown<LoginPage>(app), Res.Login);
            var setup = await Shown<PincodeSetupPage>(app);

            // Mismatched entries show the wrong-PIN message at once. Next then shows the mismatch
            // message and stores no hash.
            await EnterPins(setup, "1234", "1235");

            Assert.Equal(Res.WrongPincodePleaseTryAgain, await Device.InvokeOnMainThreadAsync(() => setup.FindByName<Label>("pin_error_message").Text));
            await Tap(setup, Res.Next);
            Assert.Equal(Res.TheTwoPincodesDoesNotMatch, await Device.InvokeOnMainThreadAsync(() => setup.FindByName<Label>("pin_error_message").Text));
            Assert.False(Preferences.ContainsKey("storedHash"));
        }

        [Fact]
        public async Task RefusedSignInShowsTheErrorOnTheLoginPage()
        {
            Licence.GeneralLicensingConditionsAccepted = true;
            // The sign-in returns access_denied; the page shows a generic error and stores no user
            // id.
            Environment.SetEnvironmentVariable("PELDAVEX_SIGNIN_REFUSE", "access_denied");
            var app = HostApp.Start();
            var login = await Shown<LoginPage>(app);

            await Tap(login, Res.Login);

            await Until(() => login.FindByName<Label>("Login_Error_Label").IsVisible);
            Assert.Contains(Res.SomethingWentWrongPleaseTryAgain, await Texts(login));
            Assert.False(Preferences.ContainsKey("userId"));
        }

        [Fact]
        public async Task ALaterStartUnlocksWithTheRightPinAfterAWrongOne()
        {
            Licence.GeneralLicensingConditionsAccepted = true;
            // The stored user's PIN is SignedIn.Pin, so the start goes straight to the PIN page.
            SignedIn.StoreUser();
            var app = HostApp.Start();
            var pinPage = await Shown<PincodePage>(app);

            await EnterPin(pinPage, "4321");
            Assert.Equal(Res.WrongPincodePleaseTryAgain, await Device.InvokeOnMainThreadAsync(() => pinPage.FindByName<Label>("pin_login_error_message").Text));
            await EnterPin(pinPage, SignedIn.Pin);

            var main = await Shown<MainView>(app);
            // The right PIN resets the attempt counter to 0 after the earlier wrong try.
            Assert.Equal(0, Attempts.LogInAttemptCounter);
            var tabsAndMenu = new HashSet<string> { Res.LogView, Res.Configuration, Res.Communication, Res.About, Res.HelpDesk, Res.Feedback };
            await Until(() => tabsAndMenu.IsSubsetOf(Pages.VisibleTexts(main)), () => "The main view lacks a tab or a menu entry.");
        }

        /// <summary>App.OnResume: more than an hour after the sign-in the PIN page comes back.</summary>
        [Fact]
        public async Task ResumingMoreThanAnHourAfterTheSignInAsksForThePinAgain()
        {
            var (app, _) = await SignedIn.Start();
            // The sign-in time moves 61 minutes back, just past the hour.
            Preferences.Set("LoginTime", DateTime.Now.AddMinutes(-61));

            // SendResume runs the app's resume handling on the main thread.
            await Device.InvokeOnMainThreadAsync(app.SendResume);

            await Shown<PincodePage>(app);
        }

        /// <summary>The PIN page reached through the licence page, not through OnStart's login branch.</summary>
        [Fact]
        public async Task FifthWrongPinAfterTheLicenceLogsOutToTheSignIn()
        {
            SignedIn.StoreUser();
            Licence.GeneralLicensingConditionsAccepted = false;
            var app = HostApp.Start();
            await Tap(await Shown<AcceptGeneralLicensingConditionsView>(app), Res.Accept);
            var pinPage = await Shown<PincodePage>(app);

            // Four wrong PINs leave one try, as the WrongPincodeTriesLeft format with 1 shows. The
            // fifth logs out to the login page and removes the hash.
            for (int i = 0; i < 4; i++)
                await EnterPin(pinPage, "0000");
            Assert.Equal(string.Format(Res.WrongPincodeTriesLeft, 1), await Device.InvokeOnMainThreadAsync(() => pinPage.FindByName<Label>("pin_login_error_message").Text));
            await EnterPin(pinPage, "0000");

            await Shown<LoginPage>(app);
            Assert.False(Preferences.ContainsKey("storedHash"));
        }

        /// <summary>After the lock-out a new sign-in and PIN give the full five tries again.</summary>
        [Fact]
        public async Task ANewPinAfterTheLockOutStartsWithFullTries()
        {
            Licence.GeneralLicensingConditionsAccepted = true;
            SignedIn.StoreUser();
            var app = HostApp.Start();
            var pinPage = await Shown<PincodePage>(app);
            // Five wrong PINs lock the user out to the login page.
            for (int i = 0; i < 5; i++)
                await EnterPin(pinPage, "0000");
            SignInAs(UserId, "Test User");
            await Tap(await Shown<LoginPage>(app), Res.Login);
            // After a new sign-in and PIN, one wrong PIN at the next start shows the plain
            // message, not a tries-left count, and the hash stays, so the count has started over.
            await SetUpPin(app, "5678");
            await Shown<MainView>(app);

            app = HostApp.Start();
            pinPage = await Shown<PincodePage>(app);
            await EnterPin(pinPage, "0000");

            Assert.Equal(Res.WrongPincodePleaseTryAgain, await Device.InvokeOnMainThreadAsync(() => pinPage.FindByName<Label>("pin_login_error_message").Text));
            Assert.True(Preferences.ContainsKey("storedHash"));
        }

        [Fact]
        public async Task ResetPinClearsTheStoredDataOnlyOnceConfirmed()
        {
            Licence.GeneralLicensingConditionsAccepted = true;
            SignedIn.StoreUser();
            var app = HostApp.Start();
            await Tap(await Shown<PincodePage>(app), Res.ForgotYourPin);
            var reset = await Shown<ResetPincodePage>(app);

            // No at the confirmation must leave the data alone; Until waits for the answer to be
            // taken so the check does not run before the dialog.
            Dialogs.Answers.Enqueue(Res.No);
            await Tap(reset, Res.ResetPinCode);
            await Until(() => Dialogs.Answers.IsEmpty);
            Assert.True(Preferences.ContainsKey("storedHash"));

            // Yes clears the hash, the user id and the licence acceptance, and returns to the
            // login page.
            Dialogs.Answers.Enqueue(Res.Yes);
            await Tap(reset, Res.ResetPinCode);

            await Shown<LoginPage>(app);
            Assert.False(Preferences.ContainsKey("storedHash"));
            Assert.False(Preferences.ContainsKey("userId"));
            Assert.False(Licence.GeneralLicensingConditionsAccepted);
        }

        /// <summary>Logout, then a new sign-in in the same run: the main view shows its tabs and the new user.</summary>
        [Fact]
        public async Task LogoutFromTheMenuShowsTheSignInAndANewSignInTheMainView()
        {
            var (app, main) = await SignedIn.Start();

            await Tap(main.Master, Res.Logout);

            await Shown<LoginPage>(app);
            Assert.False(Preferences.ContainsKey("storedHash"));
            Assert.False(Preferences.ContainsKey("userId"));
            SignInAs("user-8", "Ada Lovelace");
            // A second sign-in in the same app sets up a new PIN, and the main view must show the
            // new user and the Configuration tab.
            await Tap(await Shown<LoginPage>(app), Res.Login);
            await SetUpPin(app, "5678");
            main = await Shown<MainView>(app);
            await Until(() => Pages.VisibleTexts(main.Master).Contains("Ada Lovelace") && Pages.VisibleTexts(main.Detail).Contains(Res.Configuration));
        }

        private static void SignInAs(string userId, string name)
        {
            // Marks the licence as accepted, so a start after this goes straight to the login
            // page.
            Licence.GeneralLicensingConditionsAccepted = true;
            Environment.SetEnvironmentVariable("PELDAVEX_SIGNIN_USER", userId);
            Environment.SetEnvironmentVariable("PELDAVEX_SIGNIN_NAME", name);
            Environment.SetEnvironmentVariable("PELDAVEX_SIGNIN_EMAIL", "ada@example.org");
            Environment.SetEnvironmentVariable("PELDAVEX_SIGNIN_TENANT", "Acme Heating");
        }

        private static async Task SetUpPin(Application app, string pin)
        {
            var setup = await Shown<PincodeSetupPage>(app);
            await EnterPins(setup, pin, pin);
            await Tap(setup, Res.Next);
        }

        /// <summary>
        /// Sets the whole PIN at once on the named PINView, on the main thread.
        /// </summary>
        private static Task EnterPin(PincodePage page, string pin) =>
            Device.InvokeOnMainThreadAsync(() => page.FindByName<PINView>("pintest").PINValue = pin);

        /// <summary>
        /// Fills both PIN views in one main-thread call: the entered PIN first, then the
        /// confirmation.
        /// </summary>
        private static Task EnterPins(PincodeSetupPage page, string pin, string confirmation) =>
            Device.InvokeOnMainThreadAsync(() =>
            {
                page.FindByName<PINView>("Pincode_Entered").PINValue = pin;
                page.FindByName<PINView>("Pincode_Confirmed").PINValue = confirmation;
            });
    }
}
