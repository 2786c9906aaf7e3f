/*
 * Drives the signed-in host app through its info screens and checks what each one produces: the
 * About page's texts and licence HTML, the mail handed over by the help desk and feedback entries,
 * and the rate-the-app popup. Every test reaches the main view through SignedIn.Start, then either
 * picks a drawer entry or lets a start raise the popup, and inspects the page tree with the
 * ShownPages helpers Texts, Tap and Descendants. The rating tests share state with the app through
 * Xamarin.Essentials preferences and the counters in the common preferences. The constructor and
 * Dispose therefore both wipe those keys and pop any popup left open. The class sits in the
 * "Forms" collection, so xUnit does not run it in parallel with the other classes of that
 * collection; this matters because the popup stack and the preferences are shared by the whole
 * process.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PeldaVex.Common.ViewModels.View;
using PeldaVex.Tests.AppStart;
using PeldaVex.Views;
using Rg.Plugins.Popup.Services;
using SmtpRelay;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static PeldaVex.Tests.AppStart.ShownPages;
using Res = Metertool.Localization.Resources;

namespace PeldaVex.Tests.Jobs
{
    /// <summary>
    /// From the host's start: About and the open-source licences, the help desk and feedback
    /// mails, and the rate-the-app popup.
    /// </summary>
    [Collection("Forms")]
    public class InfoJobsTests : IDisposable
    {
        /// <summary>
        /// The preference keys the rating tests set or check; removing all of them returns the
        /// popup's counters, dates and flags to unset.
        /// </summary>
        private static readonly string[] RatingKeys =
            { "ConfigConnectCounter", "LogViewConnectCounter", "CountSinceLastShow", "ShowRatingViewAgain", "ShownBefore", "ShowOnStartUp", "ShownDate" };

        /// <summary>
        /// Cleans up before each test as well as after it, so a test starts from the same state
        /// even if an earlier class left preferences or popups behind.
        /// </summary>
        public InfoJobsTests() => Dispose();

        public void Dispose()
        {
            SignedIn.Forget();
            foreach (var key in RatingKeys)
                Preferences.Remove(key);
            // Pops without animation until the stack is empty, so a popup left open by a failed
            // test cannot break the next test's single-popup or empty-stack assertions.
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAsync(false);
        }

        /// <summary>The Android WebView resolves an HTML source without a base URL against the app's assets.</summary>
        [Fact]
        public async Task AboutShowsTheVersionAndOpensTheLicencesShippedWithTheApp()
        {
            var (_, main) = await SignedIn.Start();
            await DrawerMenu.Choose(main, Res.About);
            var about = await DetailPages.OnTop<AboutView>(main);

            var texts = await Texts(about);
            // The about text is a single label that must begin with the first resource text and
            // end with the third; the part between them is not pinned.
            Assert.Contains(texts, text => text.StartsWith(Res.AboutText1) && text.EndsWith(Res.AboutText3));
            Assert.Subset(texts.ToHashSet(), new[] { Res.Copyright, Res.AppVersion + ": " + VersionTracking.CurrentVersion }.ToHashSet());
            await Tap(about, Res.OpenSourceLicences);
            var licences = await DetailPages.OnTop<OpenSourceLicencesView>(main);
            Assert.Equal(Res.OpenSourceLicences, licences.Title);

            // The casts fail the test if the licences page's content is not a WebView or its
            // source is not an HTML string.
            var source = (HtmlWebViewSource)((WebView)licences.Content).Source;
            // With no base URL, the relative hrefs are the only way the page reaches its files, so
            // the rest of the test checks those files in the Android assets folder.
            Assert.Null(source.BaseUrl);
            // Collects every double-quoted href value in document order; because the whole list is
            // compared, adding or removing a link in the HTML fails the test.
            var links = Regex.Matches(source.Html, "href=\"([^\"]+)\"").Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(new[] { "default.css", "license.html" }, links);
            // Each relative href must name a file in the Android head's Assets folder, which
            // AndroidAssets finds by walking up to the solution.
            foreach (var link in links)
                Assert.True(File.Exists(Path.Combine(AndroidAssets, link)), link + " is not among the app's assets");
        }

        /// <summary>
        /// Runs once per drawer entry; entry chooses the menu title, the page type, the button
        /// tapped, and the expected address and subject word.
        /// </summary>
        [Theory]
        [InlineData("HelpDesk")]
        [InlineData("Feedback")]
        public async Task HelpDeskAndFeedbackHandAMailWithTheAppVersion(string entry)
        {
            var (_, main) = await SignedIn.Start();
            var helpDesk = entry == "HelpDesk";
            await DrawerMenu.Choose(main, helpDesk ? Res.HelpDesk : Res.Feedback);
            Page page = helpDesk ? await DetailPages.OnTop<ContactHelpView>(main) : await DetailPages.OnTop<FeedbackView>(main);
            // Keeps the message last handed to Email, so the wait below can tell when the tap has
            // produced a new one.
            var before = Email.LastMessage;

            await Tap(page, helpDesk ? Res.Contact : Res.GiveFeedback);

            await Until(() => Email.LastMessage != before);
            Assert.Equal(new[] { helpDesk ? Res.HelpDeskMail : Res.FeedbackMail }, Email.LastMessage.To);
            // The expected subject for HelpDesk is "MTX support (" followed by the version line
            // and ")", and Feedback uses the word "feedback"; the version comes from
            // VersionTracking, the same source the About test checks.
            Assert.Equal($"MTX {(helpDesk ? "support" : "feedback")} ({Res.AppVersion}: {VersionTracking.CurrentVersion})", Email.LastMessage.Subject);
        }

        /// <summary>
        /// Past the threshold a start schedules the popup and the next one shows it; Send is off
        /// until a star is given, then mails the ratings through the relay and closes.
        /// </summary>
        [Fact]
        public async Task RateTheAppShowsAtTheNextStartAndSendsTheRating()
        {
            // The counts are set directly through the common preferences, so no meter connection
            // is needed to pass the threshold; the first start only schedules, which the empty
            // stack confirms.
            global::PeldaVex.Common.Preferences.ConfigConnectCounter = 20;
            global::PeldaVex.Common.Preferences.LogViewConnectCounter = 5;
            await SignedIn.Start();
            Assert.Empty(PopupNavigation.Instance.PopupStack);

            // The relay captures the mail in process, and its host and port reach the app through
            // these environment variables; the finally block clears them so later tests do not
            // send to a closed relay.
            using (var relay = SmtpRelayServer.Start())
            {
                Environment.SetEnvironmentVariable("PELDAVEX_SMTP_HOST", relay.Host);
                Environment.SetEnvironmentVariable("PELDAVEX_SMTP_PORT", relay.Port.ToString());
                try
                {
                    await SignedIn.Start();
                    // On the second start, the scheduled popup must be the only one on the stack.
                    var popup = (RateAppView)Assert.Single(PopupNavigation.Instance.PopupStack);
                    var send = await Button(popup, Res.Rate_Ok_Button_Text);
                    // With no star tapped and no comment, Send starts disabled.
                    Assert.False(send.IsEnabled);

                    // A star tap is simulated by firing the image's single tap recognizer on the
                    // main thread; Children[3] is the fourth star of the first bar, which yields
                    // the 4 checked in the mail.
                    await Device.InvokeOnMainThreadAsync(() =>
                    {
                        var fourth = (Image)popup.FindByName<RattingBar>("customRattingBar").Children[3];
                        ((TapGestureRecognizer)fourth.GestureRecognizers.Single()).SendTapped(fourth);
                    });
                    Assert.True(send.IsEnabled);
                    await Device.InvokeOnMainThreadAsync(() =>
                    {
                        // The second bar's Children[4] gives the 5. The entry and the editor get
                        // an address and a comment that must appear in the mail body.
                        var fifth = (Image)popup.FindByName<RattingBar>("customRattingBar1").Children[4];
                        ((TapGestureRecognizer)fifth.GestureRecognizers.Single()).SendTapped(fifth);
                        Descendants(popup).OfType<Entry>().Single().Text = "user@example.com";
                        Descendants(popup).OfType<Editor>().Single().Text = "Reads fine";
                    });
                    await Tap(popup, Res.Rate_Ok_Button_Text);

                    // Exactly one mail must reach the relay, sent from the feedback address and to
                    // it.
                    var mail = Assert.Single(relay.Messages);
                    Assert.Equal(Res.FeedbackMail, mail.From);
                    Assert.Equal(new[] { Res.FeedbackMail }, mail.To);
                    // Removes quoted-printable soft line breaks (an "=" at a line end), so text
                    // split across lines can be found whole.
                    var text = mail.Data.Replace("=\r\n", "");
                    // The rating lines carry a closing bold tag before the value, so the body is
                    // HTML; 4 and 5 match the stars tapped above.
                    foreach (var part in new[] { "Subject: PeldaVex App Feedback", "Useful rating (1-5): </b>4", "Ease of use rating (1-5): </b>5", "user@example.com", "Reads fine" })
                        Assert.Contains(part, text);
                    Assert.Empty(PopupNavigation.Instance.PopupStack);
                    Assert.True(Preferences.Get("ShowRatingViewAgain", false));
                }
                finally
                {
                    // Unset even when an assertion fails, so no other test sends mail to this
                    // relay's address.
                    Environment.SetEnvironmentVariable("PELDAVEX_SMTP_HOST", null);
                    Environment.SetEnvironmentVariable("PELDAVEX_SMTP_PORT", null);
                }
            }
        }

        /// <summary>Shown within the last 7 days: past the threshold a start schedules no showing, so the next shows none.</summary>
        [Fact]
        public async Task RateTheAppShownInTheLastSevenDaysIsNotShownAgain()
        {
            // A count of 25 passes the threshold, but ShownDate is exactly seven days back. By the
            // time the app checks, slightly more than seven days have passed, and the popup must
            // still stay away.
            global::PeldaVex.Common.Preferences.ConfigConnectCounter = 25;
            Preferences.Set("ShownDate", DateTime.Now.AddDays(-7));

            await SignedIn.Start();
            // The first start would schedule and the second would show, so an empty stack after
            // both means nothing was scheduled.
            await SignedIn.Start();

            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        /// <summary>
        /// A comment alone turns Send on. From the second showing the popup offers "don't show
        /// again"; Cancel with it ticked closes the popup and keeps it away.
        /// </summary>
        [Fact]
        public async Task CommentEnablesSendAndCancelWithDontShowAgainKeepsThePopupAway()
        {
            // ShownBefore makes this count as a later showing, the one that offers the box;
            // ShowOnStartUp makes this start show the popup without any counters.
            Preferences.Set("ShownBefore", true);
            Preferences.Set("ShowOnStartUp", true);
            await SignedIn.Start();
            var popup = (RateAppView)Assert.Single(PopupNavigation.Instance.PopupStack);
            var send = await Button(popup, Res.Rate_Ok_Button_Text);

            // Only the comment is filled and no star is tapped, so Send must turn on from the
            // comment alone.
            await Device.InvokeOnMainThreadAsync(() => Descendants(popup).OfType<Editor>().Single().Text = "Reads fine");
            Assert.True(send.IsEnabled);
            await Device.InvokeOnMainThreadAsync(() => Descendants(popup).OfType<CheckBox>().Single().IsChecked = true);
            await Tap(popup, Res.Rate_Cancel_Button_Text);

            Assert.Empty(PopupNavigation.Instance.PopupStack);
            // These are the conditions that otherwise show the popup; it must stay away because
            // the box was ticked before Cancel.
            global::PeldaVex.Common.Preferences.ConfigConnectCounter = 25;
            Preferences.Set("ShowOnStartUp", true);
            await SignedIn.Start();
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        /// <summary>The app's assets as the Android head ships them.</summary>
        private static string AndroidAssets
        {
            get
            {
                var folder = new DirectoryInfo(AppContext.BaseDirectory);
                // Walks up from the test binaries to the folder holding PeldaVex.sln. Outside the
                // source tree, Parent eventually becomes null and the loop throws instead of
                // returning a path.
                while (!File.Exists(Path.Combine(folder.FullName, "PeldaVex.sln")))
                    folder = folder.Parent;
                return Path.Combine(folder.FullName, "PeldaVex.Droid", "Assets");
            }
        }

        /// <summary>
        /// Finds the one button below the element whose text matches exactly, on the main thread;
        /// Single throws if none or several match.
        /// </summary>
        private static Task<Button> Button(Element element, string text) =>
            Device.InvokeOnMainThreadAsync(() => Descendants(element).OfType<Button>().Single(b => b.Text == text));
    }
}
