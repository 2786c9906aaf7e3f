/*
 * Tests that drive the signed-in app's LogView and Configuration activity log tabs through their
 * views, on the main thread by way of Device.InvokeOnMainThreadAsync. Most tests seed sessions
 * with Stored, which writes them through the app's own ActivityLog under a user folder of local
 * application data. The read-only re-open and share tests instead create a real session with
 * ReadDaily, which reuses the LoggerJobsTests helpers, and SharePage builds on it. Dialog answers
 * are queued in Dialogs.Answers before the action that asks. Shown alerts are recorded by
 * AlertsShown. Clean runs both before and after each test, so no test sees another's folders or
 * files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DocumentFormat.OpenXml.Packaging;
using Sheets = DocumentFormat.OpenXml.Spreadsheet;
using Ionic.Zip;
using Keystone.Ports;
using MeterSimulator;
using PeldaVex.Common;
using PeldaVex.Common.ViewModels;
using PeldaVex.Host;
using PeldaVex.LogView.Common;
using PeldaVex.LogView.Mobile;
using PeldaVex.Tests.AppStart;
using PeldaVex.Tests.LogViewLayer;
using PeldaVex.Views;
using Unity;
using Xamarin.Forms;
using Xunit;
using Res = Metertool.Localization.Resources;
using Share = Xamarin.Essentials.Share;
using StandardTabbed = PeldaVex.LogView.Mobile.StandardLogger.Tabbed;

namespace PeldaVex.Tests.Jobs
{
    /// <summary>
    /// From the host's start: the activity log tabs of the signed-in user's main view list,
    /// search and delete the sessions that the app's own ActivityLog stored (StartLog, an entry,
    /// EndLog), and re-open and share the one a daily read from the start stored.
    /// </summary>
    [Collection("Forms")]
    public class ActivityLogJobsTests : IDisposable
    {
        /// <summary>
        /// The serial of the seeded sessions. It is also the serial the default simulated meter's
        /// daily read carries, as the Excel sheet check shows, so Clean's file pattern covers files
        /// of both.
        /// </summary>
        private const string Serial = "71234567";
        /// <summary>
        /// A second user whose stored session must never appear in the signed-in user's lists;
        /// Clean removes its folder as well.
        /// </summary>
        private const string OtherUser = "user-other";
        /// <summary>
        /// The root under which ActivityLog.ChangePath(user) puts each user's folder, as the delete
        /// test reads files from AppData/&lt;user&gt;/LogView.
        /// </summary>
        private static readonly string AppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        /// <summary>
        /// Early and Late fall on the same day twelve hours apart. Late must be listed above Early
        /// in that day's group, and the shown times "02:05:09" and "14:05:09" confirm a 24-hour
        /// format.
        /// </summary>
        private static readonly DateTime Early = new DateTime(2024, 3, 15, 2, 5, 9);
        private static readonly DateTime Late = new DateTime(2024, 3, 15, 14, 5, 9);
        /// <summary>
        /// Records every alert shown while the test runs; the delete and empty-session tests
        /// compare its contents exactly.
        /// </summary>
        private readonly AlertsShown _alerts = new AlertsShown();

        /// <summary>
        /// Cleaning before the test as well keeps leftovers of an earlier aborted run out of the
        /// lists.
        /// </summary>
        public ActivityLogJobsTests() => Clean();

        /// <summary>
        /// Unused queued answers are cleared so they cannot answer a prompt in a later test of the
        /// collection. Sign-in is forgotten before the folders go.
        /// </summary>
        public void Dispose()
        {
            _alerts.Dispose();
            Dialogs.Answers.Clear();
            SignedIn.Forget();
            Clean();
        }

        private static void Clean()
        {
            // Only folders that exist are deleted, recursively, for the signed-in user and for
            // OtherUser.
            foreach (var folder in new[] { SignedIn.UserId, OtherUser }.Select(f => Path.Combine(AppData, f)).Where(Directory.Exists))
                Directory.Delete(folder, true);
            // Removes files lying directly in AppData whose names begin with the serial, leaving
            // other files there alone.
            foreach (var file in Directory.GetFiles(AppData, Serial + "*.*"))
                File.Delete(file);
        }

        /// <summary>
        /// One session stored by the app's ActivityLog with the clock at the given time: the configuration
        /// read, or a readout file the list never opens.
        /// </summary>
        private static Activity Stored(string serial, DateTime at, string user = SignedIn.UserId, string configuration = null)
        {
            // RecordingEvents collects what the log reports, so a failing write shows up at the
            // check below rather than as a missing entry later.
            var events = new RecordingEvents();
            var log = new ActivityLog(events);
            // The ConfigView settings send the session to the Configuration tab and the LogView
            // settings to the LogView tab. The cast gives the conditional's two branches one type.
            log.SetupLog(configuration != null ? new PeldaVex.Common.ConfigView() : (IActivityLogSettings)new PeldaVex.Common.LogView());
            // The user id passed here decides whose folder, and so whose lists, the session lands
            // in.
            log.ChangePath(user);
            // The meter name given here is the second text of each listed entry, and the serial is
            // the first.
            log.StartLog("MULTICAL® 603", "PeldaVex.Icons.Meters.MC603.png", serial, 6913, "02.05", "CRC: 43981");
            // Overwrites the time StartLog took from the clock. The lists group by the day of this
            // value and sort by it, so the seeded times drive every ordering check.
            log.ReturnCurrentActivity().ActivityDate = at;
            if (configuration != null)
            {
                // The configuration JSON is stored as the activity's data, which the re-open test
                // later finds among the page's texts.
                log.SaveActivity("Configuration", "Read", at, configuration);
                log.EndConfigurationLog();
            }
            else
            {
                // A readout session leaves two files in the user's LogView folder, one of them its
                // single readout path, as the delete test counts four for two sessions.
                log.SaveActivity("Daily", "StandardLogger", at, "readout");
                log.EndLog();
            }
            Assert.Empty(events.Errors);
            // The returned activity gives the tests its ReadoutPaths to compare against the files
            // left on disk.
            return log.ReturnCurrentActivity();
        }

        /// <summary>
        /// Reads 1-5 March 2024 from the default meter's daily logger with all its registers as the daily-read test
        /// does, then leaves the meter screen, which stores the session. Gives the texts of the meter card and the rows
        /// read.
        /// </summary>
        private static async Task<(MainView Main, DeviceView Device, List<string> Meter, List<Dictionary<string, object>> Rows)> ReadDaily()
        {
            // Opens the default meter's screen over the simulated port from a fresh signed-in
            // start.
            var (_, main, tasks) = await LoggerJobsTests.MeterScreen(null);
            // The card is read now, while a meter is connected, so the re-open test can compare it
            // with the card shown from the stored session.
            var meter = await MeterCard(tasks);
            var logger = await LoggerJobsTests.Open<StandardTabbed>(main, tasks, EnumLoggerName.DailyLog);
            await LoggerJobsTests.PickDays(logger, 1, 5);
            // Checks the logger page's single check box, which selects all registers before the
            // read.
            await Device.InvokeOnMainThreadAsync(() => ShownPages.Descendants(logger).OfType<CheckBox>().Single().IsChecked = true);
            // The rows read here are what the re-opened session and the shared sheet must
            // reproduce.
            await LoggerJobsTests.Read(logger);
            var rows = await LoggerJobsTests.Rows(logger);
            // The first Back leaves the logger page and the second leaves the meter screen, which
            // stores the session. The device view should then be on top again.
            await HostApp.Back();
            await HostApp.Back();
            return (main, await DetailPages.OnTop<DeviceView>(main), meter, rows);
        }

        private static async Task<(App App, MainView Main, DeviceView Device)> SignIn()
        {
            // Starts the app as the signed-in user; the device view with the two tabs is the
            // detail page on top.
            var (app, main) = await SignedIn.Start();
            return (app, main, await DetailPages.OnTop<DeviceView>(main));
        }

        /// <summary>The texts of the meter screen's card: name, software and checksum.</summary>
        private static Task<List<string>> MeterCard(TasksView tasks) => ShownPages.Texts(((StackLayout)tasks.Content).Children[0]);

        /// <summary>
        /// Tab 0 is the LogView list and tab 1 the Configuration list. Each tab holds exactly one
        /// CollectionView, or Single throws.
        /// </summary>
        private static CollectionView List(DeviceView device, int tab) =>
            ShownPages.Descendants(device.Children[tab]).OfType<CollectionView>().Single();

        /// <summary>
        /// ItemsSource holds day groups, and each group enumerates its entries; the groups are
        /// flattened into one sequence of entries.
        /// </summary>
        private static IEnumerable<ActivityLogEntryViewModel> Entries(CollectionView list) =>
            ((IEnumerable<ActivityLogGroupViewModel>)list.ItemsSource).SelectMany(group => group).Cast<ActivityLogEntryViewModel>();

        /// <summary>Waits until the tab lists that many entries; gives the texts of each group's heading and of its entries.</summary>
        private static async Task<List<(List<string> Heading, List<List<string>> Entries)>> Listed(DeviceView device, int tab, int count)
        {
            // Lists fill asynchronously, so the count is polled before any text is read. The
            // message names the tab and count when it times out.
            await ShownPages.Until(() => Entries(List(device, tab)).Count() == count, () => $"tab {tab} does not list {count} entries");
            // Each group's header and item views are read on the main thread. The heading's last
            // visible text is the day.
            return await Device.InvokeOnMainThreadAsync(() => GroupedItemViews.Of(List(device, tab))
                .Select(g => (Pages.VisibleTexts(g.Header).ToList(), g.Items.Select(i => Pages.VisibleTexts(i).ToList()).ToList())).ToList());
        }

        /// <summary>The view of the tab's entry stored at that time.</summary>
        private static Task<SwipeView> EntryView(DeviceView device, int tab, DateTime at) => Device.InvokeOnMainThreadAsync(() =>
            GroupedItemViews.Of(List(device, tab)).SelectMany(g => g.Items).Cast<SwipeView>().Single(v => ((ActivityLogEntryViewModel)v.BindingContext).LogDate == at));

        /// <summary>
        /// The right swipe item deletes and the left one shares. OnInvoked runs the item as a tap
        /// would.
        /// </summary>
        private static Task Swipe(SwipeView entry, bool right) =>
            Device.InvokeOnMainThreadAsync(() => (right ? entry.RightItems : entry.LeftItems).OfType<SwipeItemView>().Single().OnInvoked());

        [Fact]
        public async Task BothTabsListTheUsersSessionsByDayNewestFirst()
        {
            // Four LogView sessions of the user over two days, one configuration session, and one
            // session of another user.
            Stored(Serial, new DateTime(2024, 3, 14, 10, 0, 0));
            Stored(Serial, Early);
            Stored("68000001", new DateTime(2024, 3, 15, 9, 30, 0));
            Stored(Serial, Late);
            Stored(Serial, new DateTime(2024, 3, 15, 11, 0, 0), configuration: "{\"4112\":\"5551234\"}");
            Stored("99999999", Late, user: OtherUser);
            var (_, _, device) = await SignIn();

            // Only the user's four LogView sessions are listed: the configuration session and
            // OtherUser's are not.
            var logView = await Listed(device, 0, 4);
            // The day groups come newest first, with the heading in day/month/year form.
            Assert.Equal(new[] { "15/03/2024", "14/03/2024" }, logView.Select(g => g.Heading.Last()));
            // Within a day the entries are newest first: 14:05:09, then 09:30:00, then 02:05:09,
            // and the earlier day's single entry comes last.
            Assert.Equal(new[]
            {
                new List<string> { Serial, "MULTICAL® 603", "14:05:09" }, new List<string> { "68000001", "MULTICAL® 603", "09:30:00" },
                new List<string> { Serial, "MULTICAL® 603", "02:05:09" }, new List<string> { Serial, "MULTICAL® 603", "10:00:00" }
            }, logView.SelectMany(g => g.Entries));

            // Switching the tab page shows the Configuration list, which holds only the
            // configuration session. The page title follows the current tab.
            await Device.InvokeOnMainThreadAsync(() => device.CurrentPage = device.Children[1]);
            var configuration = Assert.Single(await Listed(device, 1, 1));
            Assert.Equal(new List<string> { Serial, "MULTICAL® 603", "11:00:00" }, Assert.Single(configuration.Entries));
            Assert.Equal(Res.Configuration, device.Title);
        }

        [Fact]
        public async Task SearchFiltersBySerialAndANoMatchShowsTheEmptyText()
        {
            Stored(Serial, Early);
            Stored("68000001", Late);
            var (_, _, device) = await SignIn();
            await Listed(device, 0, 2);
            var search = device.FindByName<Entry>("SearchEntry");

            // The title bar's single state button shows the search entry; its grandparent view
            // becomes visible.
            await Device.InvokeOnMainThreadAsync(() =>
                ((IButtonController)ShownPages.Descendants(NavigationPage.GetTitleView(device)).OfType<Forms9Patch.StateButton>().Single()).SendClicked());
            Assert.True(((View)search.Parent.Parent).IsVisible);

            // A partial serial is enough to match: "6800" keeps only the second session.
            await Device.InvokeOnMainThreadAsync(() => search.Text = "6800");
            Assert.Equal("68000001", Assert.Single(Assert.Single(await Listed(device, 0, 1)).Entries)[0]);

            // With no serial containing "5555", the list empties and its EmptyView shows the
            // no-logs text.
            await Device.InvokeOnMainThreadAsync(() => search.Text = "5555");
            await Listed(device, 0, 0);
            Assert.Equal(new[] { Res.NoLogsToDisplay }, Pages.VisibleTexts((View)List(device, 0).EmptyView));
        }

        [Fact]
        public async Task DeleteAsksAndRemovesTheSessionFilesOnlyOnYes()
        {
            var early = Stored(Serial, Early);
            var late = Stored(Serial, Late);
            var folder = Path.Combine(AppData, SignedIn.UserId, "LogView");
            var stored = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
            // Two files per stored session, counted over all subfolders.
            Assert.Equal(4, stored.Length);
            var (_, _, device) = await SignIn();
            await Listed(device, 0, 2);

            // The answer is queued before the swipe because the confirmation is answered from the
            // queue as soon as it is shown.
            Dialogs.Answers.Enqueue(Res.No);
            await Swipe(await EntryView(device, 0, Early), right: true);
            // No keeps the entry and every file; the question was asked exactly once with these
            // texts.
            Assert.Equal(new[] { (Res.AreYouSure, Res.DeleteCannotBeUndone) }, _alerts.All);
            Assert.Equal(stored, Directory.GetFiles(folder, "*", SearchOption.AllDirectories));

            Dialogs.Answers.Enqueue(Res.Yes);
            await Swipe(await EntryView(device, 0, Early), right: true);
            // After Yes only the Late session remains in the list.
            Assert.Equal(Late, await Device.InvokeOnMainThreadAsync(() => Entries(List(device, 0)).Single().LogDate));
            var left = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
            // Early's two files are gone, while Late's readout paths are all among the two files
            // left.
            Assert.Equal(2, left.Length);
            Assert.Subset(new HashSet<string>(left), new HashSet<string>(late.ReadoutPaths));
            Assert.DoesNotContain(early.ReadoutPaths.Single(), left);
        }

        /// <summary>A first use: the back key on a meter screen with nothing read, and No to keeping it.</summary>
        [Fact]
        public async Task LeavingAnUnreadMeterScreenDropsItsEmptySessionAndShowsTheTabs()
        {
            var (_, main, device) = await SignIn();
            // Connecting on the LogView tab opens an empty meter screen; nothing is read before
            // leaving it.
            await DetailPages.Connect(main, 0);
            var tasks = await DetailPages.OnTop<TasksView>(main);
            // Waits for the loggers to load so that Back leaves a finished screen.
            await ShownPages.Until(() => ((PeldaVex.LogView.TasksViewModel)tasks.BindingContext).IsLoaded, () => "The loggers were not loaded.");

            // No declines keeping the empty log. The device view returns with the alert recorded
            // once.
            Dialogs.Answers.Enqueue(Res.No);
            await HostApp.Back();

            Assert.Same(device, await DetailPages.OnTop<DeviceView>(main));
            Assert.Equal(new[] { (Res.CurrentMeterLogIsEmptyHeader, Res.CurrentMeterLogIsEmpty) }, _alerts.All);
            // No LogView folder was written for the user, so the empty session was not stored.
            Assert.False(Directory.Exists(Path.Combine(AppData, SignedIn.UserId, "LogView")));
        }

        /// <summary>The session a daily read stored re-opens its meter and the rows read, with no meter at the eye and Read off.</summary>
        [Fact]
        public async Task TappingAnEntryReopensItsReadoutReadOnlyWithoutAMeter()
        {
            // The stored session comes from a real daily read, along with the card and rows shown
            // at that time.
            var (main, device, meter, rows) = await ReadDaily();
            // Both the default and the "Usb" ports are detached, so whatever the re-opened screen
            // shows can only come from the stored session.
            foreach (var port in new[] { HostApp.Container.Resolve<INativeSerial>(), HostApp.Container.Resolve<INativeSerial>("Usb") })
                ((SimulatedMeterPort)port).Attached = false;
            await Listed(device, 0, 1);

            // Selecting the list's only entry opens its meter screen.
            await Device.InvokeOnMainThreadAsync(() => List(device, 0).SelectedItem = Entries(List(device, 0)).Single());
            var tasks = await DetailPages.OnTop<TasksView>(main);
            Assert.Equal(meter, await MeterCard(tasks));
            Assert.Equal(meter[0], tasks.Title);
            var loggers = tasks.FindByName<CollectionView>("LoggerList");
            // The stored session holds a single logger, which is opened by selecting it.
            await Device.InvokeOnMainThreadAsync(() => loggers.SelectedItem = ((IEnumerable<object>)loggers.ItemsSource).Single());

            var logger = await DetailPages.OnTop<StandardTabbed>(main);
            // Only the row values are compared, in order, against the rows read live.
            Assert.Equal(rows.Select(r => r.Values), (await LoggerJobsTests.Rows(logger)).Select(r => r.Values));
            // The Read button is found by its label and must be disabled, since no meter is
            // attached.
            Assert.False(ShownPages.Descendants(logger).OfType<Forms9Patch.StateButton>().Single(b => b.Content is Label l && l.Text == Res.Read).IsEnabled);
        }

        [Fact]
        public async Task TappingAConfigurationEntryReopensItsSavedValuesDisabled()
        {
            // A configuration session holding two register values, which must appear on the
            // re-opened page.
            Stored(Serial, Early, configuration: "{\"4112\":\"5551234\",\"182\":\"217\"}");
            var (_, main, device) = await SignIn();
            // Ports are detached as in the readout test, so the page can show only the saved
            // values.
            foreach (var port in new[] { HostApp.Container.Resolve<INativeSerial>(), HostApp.Container.Resolve<INativeSerial>("Usb") })
                ((SimulatedMeterPort)port).Attached = false;
            await Device.InvokeOnMainThreadAsync(() => device.CurrentPage = device.Children[1]);
            await Listed(device, 1, 1);

            await Device.InvokeOnMainThreadAsync(() => List(device, 1).SelectedItem = Entries(List(device, 1)).Single());
            var page = await DetailPages.OnTop<PeldaVex.ConfigView.Mobile.ConfigurationView>(main);
            var texts = await ShownPages.Texts(page);
            Assert.Subset(new HashSet<string>(texts), new HashSet<string> { "MULTICAL® 603", Serial, "5551234", "217" });
            // The "Tabs" layout is disabled, so the saved values cannot be edited or written.
            Assert.False(page.FindByName<StackLayout>("Tabs").IsEnabled);
        }

        /// <summary>Swipes Share on the session a daily read stored: the share page, the readout file and the rows read.</summary>
        private static async Task<(ShareFileView Page, string Readout, List<Dictionary<string, object>> Rows)> SharePage()
        {
            // Builds on ReadDaily, so each share test starts from a freshly read and stored
            // session.
            var (main, device, _, rows) = await ReadDaily();
            await Listed(device, 0, 1);
            var entry = await Device.InvokeOnMainThreadAsync(() => Entries(List(device, 0)).Single());
            // The left swipe item opens the share page for the entry found by its own LogDate.
            await Swipe(await EntryView(device, 0, entry.LogDate), right: false);
            // Also returns the session's single readout path, which the zip test compares byte for
            // byte.
            return (await DetailPages.OnTop<ShareFileView>(main), entry.Activity.ReadoutPaths.Single(), rows);
        }

        /// <summary>
        /// A null fileType leaves every radio button unchecked, and a null password leaves
        /// protection off. With a password, the single check box is checked and both fields are
        /// filled; verify may differ on purpose.
        /// </summary>
        private static Task Choose(ShareFileView page, string fileType, string password = null, string verify = null) => Device.InvokeOnMainThreadAsync(() =>
        {
            var controls = ShownPages.Descendants(page).ToList();
            if (fileType != null)
                controls.OfType<RadioButton>().Single(r => (string)r.Content == fileType).IsChecked = true;
            if (password == null)
                return;
            controls.OfType<CheckBox>().Single().IsChecked = true;
            controls.OfType<Entry>().Single(e => e.Placeholder == "Password").Text = password;
            controls.OfType<Entry>().Single(e => e.Placeholder == "Verify Password").Text = verify;
        });

        /// <summary>Taps Share and waits for the file handed to the share sheet.</summary>
        private static async Task<string> Shared(ShareFileView page)
        {
            // The last request is remembered so a new one can be told apart by reference once
            // Share is tapped.
            var before = Share.LastRequest;
            await ShownPages.Tap(page, "Share");
            await ShownPages.Until(() => Share.LastRequest != before, () => "nothing was shared");
            // The full path of the file given to the share sheet.
            return Share.LastRequest.File.FullPath;
        }

        /// <summary>With a password the sheet comes in a zip that opens only with it.</summary>
        [Theory]
        [InlineData(null)]
        [InlineData("m3ter")]
        public async Task ShareAsExcelHandsOnASheetOfTheReadout(string password)
        {
            var (page, _, read) = await SharePage();
            // A second recorder, scoped to the share step only, must stay empty at the end.
            using var alerts = new AlertsShown();
            await Choose(page, "Excel", password, password);

            var shared = await Shared(page);
            var xlsx = new MemoryStream();
            // Without a password the shared file is the workbook itself.
            if (password == null)
            {
                Assert.EndsWith(".xlsx", shared);
                xlsx.Write(File.ReadAllBytes(shared));
            }
            else
            {
                // With a password the workbook is the zip's single entry, encrypted with AES-256.
                // A wrong password throws, and the right one extracts it.
                using var zip = ZipFile.Read(shared);
                var entry = zip.Entries.Single();
                Assert.EndsWith(".xlsx", entry.FileName);
                Assert.Equal(EncryptionAlgorithm.WinZipAes256, entry.Encryption);
                Assert.Throws<BadPasswordException>(() => entry.ExtractWithPassword(new MemoryStream(), "other"));
                entry.ExtractWithPassword(xlsx, password);
            }
            using (var document = SpreadsheetDocument.Open(xlsx, false))
            {
                var rows = SheetRows(document);
                // Row 1 holds the serial label and the serial, and row 3 the column headings.
                Assert.Equal(new[] { Res.SerialNumber, Serial }, rows[1]);
                Assert.Equal(new[] { "Id", "Date", "Energy E1 [kWh]", "Volume V1 [m3]" }, rows[3]);
                // Data rows start at row 4. Their first cell, Id, is skipped, dates are compared
                // as OLE automation numbers and decimals as invariant strings.
                Assert.Equal(read.Select(r => r.Values.Select(v => v is DateTime date ? date.ToOADate().ToString(CultureInfo.InvariantCulture) : ((decimal)v).ToString(CultureInfo.InvariantCulture))),
                    rows.Where(r => r.Key > 3).Select(r => r.Value.Skip(1)));
            }
            Assert.Empty(alerts.All);
        }

        /// <summary>The texts of the workbook's single sheet, row by row, keyed by row number.</summary>
        private static Dictionary<uint, string[]> SheetRows(SpreadsheetDocument document)
        {
            // The workbook's only sheet is looked up by its relationship id to reach its worksheet
            // part.
            var sheet = (WorksheetPart)document.WorkbookPart.GetPartById(document.WorkbookPart.Workbook.Sheets.Elements<Sheets.Sheet>().Single().Id);
            // A cell's text is taken from its inline string if it has one, otherwise from its raw
            // value.
            return sheet.Worksheet.GetFirstChild<Sheets.SheetData>().Elements<Sheets.Row>().ToDictionary(r => r.RowIndex.Value,
                r => r.Elements<Sheets.Cell>().Select(c => c.InlineString?.Text?.Text ?? c.CellValue?.Text).ToArray());
        }

        /// <summary>With a password the zip opens only with it.</summary>
        [Theory]
        [InlineData(null)]
        [InlineData("m3ter")]
        public async Task ShareAsZipHandsOnTheStoredReadout(string password)
        {
            // The zip must carry the stored readout itself, not a converted form.
            var (page, readout, _) = await SharePage();
            await Choose(page, "Zip", password, password);

            using (var zip = ZipFile.Read(await Shared(page)))
            {
                var entry = zip.Entries.Single();
                // The entry keeps the readout's file name, and it is encrypted with AES-256 only
                // when a password was set.
                Assert.Equal((Path.GetFileName(readout), password != null ? EncryptionAlgorithm.WinZipAes256 : EncryptionAlgorithm.None), (entry.FileName, entry.Encryption));
                if (password != null)
                    Assert.Throws<BadPasswordException>(() => entry.ExtractWithPassword(new MemoryStream(), "other"));
                var content = new MemoryStream();
                // With no password this extracts the plain entry; the content must equal the
                // stored file exactly.
                entry.ExtractWithPassword(content, password);
                Assert.Equal(File.ReadAllBytes(readout), content.ToArray());
            }
        }

        /// <summary>A configuration session holds no logger readout: its sheet has no readings.</summary>
        [Fact]
        public async Task ShareAsExcelOfAConfigurationSessionHandsOnASheetWithoutReadings()
        {
            // A configuration session is shared from the Configuration tab's left swipe.
            Stored(Serial, Early, configuration: "{\"4112\":\"5551234\"}");
            var (_, main, device) = await SignIn();
            await Device.InvokeOnMainThreadAsync(() => device.CurrentPage = device.Children[1]);
            await Listed(device, 1, 1);
            await Swipe(await EntryView(device, 1, Early), right: false);
            var page = await DetailPages.OnTop<ShareFileView>(main);
            await Choose(page, "Excel");

            using var document = SpreadsheetDocument.Open(await Shared(page), false);
            var rows = SheetRows(document);
            // Row 1 of this sheet holds the customer number label with "N/A", and no rows follow
            // row 3.
            Assert.Equal(new[] { Res.CustomerNo, "N/A" }, rows[1]);
            Assert.DoesNotContain(rows.Keys, row => row > 3);
        }

        /// <summary>
        /// Three refusals: no file type chosen, an empty password, and a verify field that differs.
        /// </summary>
        [Theory]
        [InlineData(null, null, null, "You need to select which file type to share")]
        [InlineData("Zip", "", "", "Password can't be empty")]
        [InlineData("Zip", "m3ter", "meter", "Doesn't match")]
        public async Task ShareRefusesWithTheCodesMessage(string fileType, string password, string verify, string message)
        {
            var (page, _, _) = await SharePage();
            using var alerts = new AlertsShown();
            var before = Share.LastRequest;
            await Choose(page, fileType, password, verify);

            await ShownPages.Tap(page, "Share");
            // Waits for the refusal alert. It must be the only one, and no share request may
            // follow it.
            await ShownPages.Until(() => alerts.All.Length > 0);
            Assert.Equal(message, Assert.Single(alerts.All).Message);
            Assert.Same(before, Share.LastRequest);
        }
    }
}
