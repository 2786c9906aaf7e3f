using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeldaVex.Host;
using PeldaVex.Mobile.Login;
using PeldaVex.Mobile.Login.Models;
using PeldaVex.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using XFPINView;
using Xunit;
using static PeldaVex.Tests.AppStart.ShownPages;
using Res = Metertool.Localization.Resources;

namespace PeldaVex.Tests.AppStart
{
    /// <summary>
    /// Starts the app as the program does (HostApp.Start). The preferences a start reads are
    /// removed before and after each test.
    /// </summary>
    [Collection("Forms")]
    public class AppStartTests : IDisposable
    {
        private const string UserId = "user-7";
        private static readonly string[] StartKeys =
            { "GeneralLicensingConditionsAccepted", "storedHash", "userId", "userName", "userEmail", "tenantName", "LoginTime", "LogInAttemptCounter" };

        public AppStartTests() => Dispose();

        public void Dispose()
        {
            foreach (var key in StartKeys)
                Preferences.Remove(key);
        }

        [Fact]
        public async Task FirstStartShowsTheLicencePage()
        {
            var page = await Shown<AcceptGeneralLicensingConditionsView>(HostApp.Start());

            Assert.Contains(Res.Accept, await Texts(page));
        }

        /// <summary>This version has been started before (StartedBefore), so login follows.</summary>
        [Fact]
        public async Task AcceptingTheLicenceLeadsToTheLogin()
        {
            var app = HostApp.Start();
            var licence = await Shown<AcceptGeneralLicensingConditionsView>(app);

            await Device.InvokeOnMainThreadAsync(() =>
                ((IButtonController)Descendants(licence).OfType<Button>().Single(b => b.Text == Res.Accept)).SendClicked());

            await Shown<LoginPage>(app);
            Assert.True(global::PeldaVex.LogView.Common.Preferences.GeneralLicensingConditionsAccepted);
        }

        [Fact]
        public async Task StartWithAStoredUserAsksForThePin()
        {
            StoreUser("1234");

            await Shown<PincodePage>(HostApp.Start());
        }

        [Fact]
        public async Task AfterThePinTheMainViewShowsTheTabsAndTheMenu()
        {
            StoreUser("1234");
            var app = HostApp.Start();
            var pinPage = await Shown<PincodePage>(app);

            await Device.InvokeOnMainThreadAsync(() => pinPage.FindByName<PINView>("pintest").PINValue = "1234");

            var texts = await Texts(await Shown<MainView>(app));
            Assert.Subset(new HashSet<string>(texts),
                new HashSet<string> { Res.LogView, Res.Configuration, Res.Communication, Res.About, Res.HelpDesk, Res.Feedback });
        }

        private static void StoreUser(string pin)
        {
            global::PeldaVex.LogView.Common.Preferences.GeneralLicensingConditionsAccepted = true;
            Preferences.Set("userId", UserId);
            Preferences.Set("userName", "Test User");
            Preferences.Set("storedHash", Convert.ToBase64String(PasswordHash.GenerateSaltedHash(UserId, pin)));
        }
    }
}
