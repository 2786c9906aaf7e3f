using System;
using System.Collections.Generic;
using System.Data;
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
using PeldaVex.LogView.Mobile;
using PeldaVex.Tests.AppStart;
using PeldaVex.Tests.Export;
using PeldaVex.Views;
using Syncfusion.SfDataGrid.XForms;
using Unity;
using Xamarin.Forms;
using Xunit;
using Res = Metertool.Localization.Resources;
using Share = Xamarin.Essentials.Share;

namespace PeldaVex.Tests.Jobs
{
    /// <summary>
    /// J15-J17 from the host's start: the activity log tabs of the signed-in user's main view list,
    /// search, delete, re-open and share the sessions that the app's own ActivityLog stored as a
    /// read stores them (StartLog on connect, the logger's readout, EndLog when the meter screen
    /// closes).
    /// </summary>
    [Collection("Forms")]
    public class ActivityLogJobsTests : IDisposable
    {
        private const string Serial = "71234567";
        private const string OtherUser = "user-other";
        private static readonly string AppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        private static readonly DateTime Early = new DateTime(2024, 3, 15, 2, 5, 9);
        private static readonly DateTime Late = new DateTime(2024, 3, 15, 14, 5, 9);
        private readonly AlertsShown _alerts = new AlertsShown();

        public ActivityLogJobsTests() => Clean();

        public void Dispose()
        {
            _alerts.Dispose();
            Dialogs.Answers.Clear();
            SignedIn.Forget();
            Clean();
        }

        private static void Clean()
        {
            foreach (var folder in new[] { SignedIn.UserId, OtherUser }.Select(f => Path.Combine(AppData, f)).Where(Directory.Exists))
                Directory.Delete(folder, true);
            foreach (var file in Directory.GetFiles(AppData, Serial + "*.*"))
                File.Delete(file);
        }

        /// <summary>One session as a read stores it, with the clock at the given time.</summary>
        private static Activity Stored(string serial, DateTime at, decimal energy = 1234.5m, string user = SignedIn.UserId, string configuration = null)
        {
            var log = new ActivityLog(new FailingEvents());
            log.SetupLog(configuration != null ? new PeldaVex.Common.ConfigView() : (IActivityLogSettings)new PeldaVex.Common.LogView());
            log.ChangePath(user);
            log.StartLog("MULTICAL® 603", "PeldaVex.Icons.Meters.MC603.png", serial, 6913, "02.05", "CRC: 43981");
            log.ReturnCurrentActivity().ActivityDate = at;
            if (configuration != null)
            {
                log.SaveActivity("Configuration", "Read", at, configuration);
                log.EndConfigurationLog();
            }
            else
            {
                log.SaveActivity("Daily", "StandardLogger", at, PeldaVex.Tests.Export.ExportTests.Readout(serial, (at.Date, energy, 56.78m)));
                log.EndLog();
            }
            return log.ReturnCurrentActivity();
        }

        private static async Task<(App App, MainView Main, DeviceView Device)> SignIn()
        {
            var (app, main) = await SignedIn.Start();
            return (app, main, await DetailPages.OnTop<DeviceView>(main));
        }

        private static CollectionView List(DeviceView device, int tab) =>
            ShownPages.Descendants(device.Children[tab]).OfType<CollectionView>().Single();

        private static IEnumerable<ActivityLogEntryViewModel> Entries(CollectionView list) =>
            ((IEnumerable<ActivityLogGroupViewModel>)list.ItemsSource).SelectMany(group => group).Cast<ActivityLogEntryViewModel>();

        /// <summary>Waits until the tab lists that many entries; gives the texts of each group's heading and of its entries.</summary>
        private static async Task<List<(List<string> Heading, List<List<string>> Entries)>> Listed(DeviceView device, int tab, int count)
        {
            await ShownPages.Until(() => Entries(List(device, tab)).Count() == count, () => $"tab {tab} does not list {count} entries");
            return await Device.InvokeOnMainThreadAsync(() => GroupedItemViews.Of(List(device, tab))
                .Select(g => (Pages.VisibleTexts(g.Header).ToList(), g.Items.Select(i => Pages.VisibleTexts(i).ToList()).ToList())).ToList());
        }

        /// <summary>The view of the tab's entry stored at that time.</summary>
        private static Task<SwipeView> EntryView(DeviceView device, int tab, DateTime at) => Device.InvokeOnMainThreadAsync(() =>
            GroupedItemViews.Of(List(device, tab)).SelectMany(g => g.Items).Cast<SwipeView>().Single(v => ((ActivityLogEntryViewModel)v.BindingContext).LogDate == at));

        private static Task Swipe(SwipeView entry, bool right) =>
            Device.InvokeOnMainThreadAsync(() => (right ? entry.RightItems : entry.LeftItems).OfType<SwipeItemView>().Single().OnInvoked());

        [Fact]
        public async Task BothTabsListTheUsersSessionsByDayNewestFirst()
        {
            Stored(Serial, new DateTime(2024, 3, 14, 10, 0, 0));
            Stored(Serial, Early);
            Stored("68000001", new DateTime(2024, 3, 15, 9, 30, 0));
            Stored(Serial, Late);
            Stored(Serial, new DateTime(2024, 3, 15, 11, 0, 0), configuration: "{\"4112\":\"5551234\"}");
            Stored("99999999", Late, user: OtherUser);
            var (_, _, device) = await SignIn();

            var logView = await Listed(device, 0, 4);
            Assert.Equal(new[] { "15/03/2024", "14/03/2024" }, logView.Select(g => g.Heading.Last()));
            Assert.Equal(new[]
            {
                new List<string> { Serial, "MULTICAL® 603", "14:05:09" }, new List<string> { "68000001", "MULTICAL® 603", "09:30:00" },
                new List<string> { Serial, "MULTICAL® 603", "02:05:09" }, new List<string> { Serial, "MULTICAL® 603", "10:00:00" }
            }, logView.SelectMany(g => g.Entries));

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

            await Device.InvokeOnMainThreadAsync(() =>
                ((IButtonController)ShownPages.Descendants(NavigationPage.GetTitleView(device)).OfType<Forms9Patch.StateButton>().Single()).SendClicked());
            Assert.True(((View)search.Parent.Parent).IsVisible);

            await Device.InvokeOnMainThreadAsync(() => search.Text = "6800");
            Assert.Equal("68000001", Assert.Single(Assert.Single(await Listed(device, 0, 1)).Entries)[0]);

            await Device.InvokeOnMainThreadAsync(() => search.Text = "5555");
            await Listed(device, 0, 0);
            Assert.Equal(new[] { Res.NoLogsToDisplay }, Pages.VisibleTexts((View)List(device, 0).EmptyView));
        }

        [Fact]
        public async Task DeleteAsksAndRemovesTheSessionFilesOnlyOnYes()
        {
            var early = Stored(Serial, Early, 1111.5m);
            var late = Stored(Serial, Late, 2222.25m);
            var folder = Path.Combine(AppData, SignedIn.UserId, "LogView");
            var stored = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
            Assert.Equal(4, stored.Length);
            var (_, _, device) = await SignIn();
            await Listed(device, 0, 2);

            Dialogs.Answers.Enqueue(Res.No);
            await Swipe(await EntryView(device, 0, Early), right: true);
            Assert.Equal(new[] { (Res.AreYouSure, Res.DeleteCannotBeUndone) }, _alerts.All);
            Assert.Equal(stored, Directory.GetFiles(folder, "*", SearchOption.AllDirectories));

            Dialogs.Answers.Enqueue(Res.Yes);
            await Swipe(await EntryView(device, 0, Early), right: true);
            Assert.Equal(Late, await Device.InvokeOnMainThreadAsync(() => Entries(List(device, 0)).Single().LogDate));
            var left = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
            Assert.Equal(2, left.Length);
            Assert.Subset(new HashSet<string>(left), new HashSet<string>(late.ReadoutPaths));
            Assert.DoesNotContain(early.ReadoutPaths.Single(), left);
        }

        /// <summary>A first use: the back key on a meter screen with nothing read, and No to keeping it.</summary>
        [Fact]
        public async Task LeavingAnUnreadMeterScreenDropsItsEmptySessionAndShowsTheTabs()
        {
            var (_, main, device) = await SignIn();
            await DetailPages.Connect(main, 0);
            var tasks = await DetailPages.OnTop<TasksView>(main);
            await ShownPages.Until(() => ((PeldaVex.LogView.TasksViewModel)tasks.BindingContext).IsLoaded, () => "The loggers were not loaded.");

            Dialogs.Answers.Enqueue(Res.No);
            await HostApp.Back();

            Assert.Same(device, await DetailPages.OnTop<DeviceView>(main));
            Assert.Equal(new[] { (Res.CurrentMeterLogIsEmptyHeader, Res.CurrentMeterLogIsEmpty) }, _alerts.All);
            Assert.False(Directory.Exists(Path.Combine(AppData, SignedIn.UserId, "LogView")));
        }

        [Fact]
        public async Task TappingAnEntryReopensItsOwnReadoutReadOnlyWithoutAMeter()
        {
            Stored(Serial, Early, 1111.5m);
            Stored(Serial, Late, 2222.25m);
            var (_, main, device) = await SignIn();
            foreach (var port in new[] { HostApp.Container.Resolve<INativeSerial>(), HostApp.Container.Resolve<INativeSerial>("Usb") })
                ((SimulatedMeterPort)port).Attached = false;

            foreach (var (at, energy) in new[] { (Early, 1111.5m), (Late, 2222.25m) })
            {
                await Listed(device, 0, 2);
                await Device.InvokeOnMainThreadAsync(() => List(device, 0).SelectedItem = Entries(List(device, 0)).Single(e => e.LogDate == at));
                var tasks = await DetailPages.OnTop<TasksView>(main);
                Assert.Equal("MULTICAL® 603", tasks.Title);
                var loggers = tasks.FindByName<CollectionView>("LoggerList");
                await Device.InvokeOnMainThreadAsync(() => loggers.SelectedItem = ((IEnumerable<object>)loggers.ItemsSource).Single());

                var logger = await DetailPages.OnTop<PeldaVex.LogView.Mobile.StandardLogger.Tabbed>(main);
                var row = (IDictionary<string, object>)Assert.Single(ShownPages.Descendants(logger).OfType<SfDataGrid>().Single().View.Records);
                Assert.Equal((energy, 56.78m), (row["r000060"], row["r000068"]));
                Assert.False(ShownPages.Descendants(logger).OfType<Forms9Patch.StateButton>().Single(b => b.Content is Label l && l.Text == Res.Read).IsEnabled);

                await HostApp.Back();
                await HostApp.Back();
                await DetailPages.OnTop<DeviceView>(main);
            }
        }

        [Fact]
        public async Task TappingAConfigurationEntryReopensItsSavedValuesDisabled()
        {
            Stored(Serial, Early, configuration: "{\"4112\":\"5551234\",\"182\":\"217\"}");
            var (_, main, device) = await SignIn();
            foreach (var port in new[] { HostApp.Container.Resolve<INativeSerial>(), HostApp.Container.Resolve<INativeSerial>("Usb") })
                ((SimulatedMeterPort)port).Attached = false;
            await Device.InvokeOnMainThreadAsync(() => device.CurrentPage = device.Children[1]);
            await Listed(device, 1, 1);

            await Device.InvokeOnMainThreadAsync(() => List(device, 1).SelectedItem = Entries(List(device, 1)).Single());
            var page = await DetailPages.OnTop<PeldaVex.ConfigView.Mobile.ConfigurationView>(main);
            var texts = await ShownPages.Texts(page);
            Assert.Subset(new HashSet<string>(texts), new HashSet<string> { "MULTICAL® 603", Serial, "5551234", "217" });
            Assert.False(page.FindByName<StackLayout>("Tabs").IsEnabled);
        }

        /// <summary>Swipes Share on the stored readout: the share page.</summary>
        private async Task<(ShareFileView Page, Activity Stored)> SharePage()
        {
            var stored = Stored(Serial, Early);
            var (_, main, device) = await SignIn();
            await Listed(device, 0, 1);
            await Swipe(await EntryView(device, 0, Early), right: false);
            return (await DetailPages.OnTop<ShareFileView>(main), stored);
        }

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
            var before = Share.LastRequest;
            await ShownPages.Tap(page, "Share");
            await ShownPages.Until(() => Share.LastRequest != before, () => "nothing was shared");
            return Share.LastRequest.File.FullPath;
        }

        [Fact]
        public async Task ShareAsExcelHandsOnASheetOfTheReadout()
        {
            var (page, _) = await SharePage();
            await Choose(page, "Excel");

            var shared = await Shared(page);
            Assert.EndsWith(".xlsx", shared);
            using (var document = SpreadsheetDocument.Open(shared, false))
            {
                var sheet = (WorksheetPart)document.WorkbookPart.GetPartById(document.WorkbookPart.Workbook.Sheets.Elements<Sheets.Sheet>().Single().Id);
                var rows = sheet.Worksheet.GetFirstChild<Sheets.SheetData>().Elements<Sheets.Row>().ToDictionary(r => r.RowIndex.Value,
                    r => r.Elements<Sheets.Cell>().Select(c => c.InlineString?.Text?.Text ?? c.CellValue?.Text).ToArray());
                Assert.Equal(new[] { Res.SerialNumber, Serial }, rows[1]);
                Assert.Equal(new[] { "Id", "Date", "Energy E1 [kWh]", "Volume V1 [m3]" }, rows[3]);
                Assert.Equal(new[] { "1", Early.Date.ToOADate().ToString(CultureInfo.InvariantCulture), "1234.5", "56.78" }, rows[4]);
            }
            Assert.Empty(_alerts.All);
        }

        [Fact]
        public async Task ShareAsZipWithPasswordOpensOnlyWithIt()
        {
            var (page, stored) = await SharePage();
            await Choose(page, "Zip", "m3ter", "m3ter");

            using (var zip = ZipFile.Read(await Shared(page)))
            {
                var entry = zip.Entries.Single();
                Assert.Equal(Path.GetFileName(stored.ReadoutPaths.Single()), entry.FileName);
                Assert.Throws<BadPasswordException>(() => entry.ExtractWithPassword(new MemoryStream(), "other"));
                var content = new MemoryStream();
                entry.ExtractWithPassword(content, "m3ter");
                Assert.Equal(File.ReadAllBytes(stored.ReadoutPaths.Single()), content.ToArray());
            }
        }

        [Theory]
        [InlineData(null, null, null, "You need to select which file type to share")]
        [InlineData("Zip", "", "", "Password can't be empty")]
        [InlineData("Zip", "m3ter", "meter", "Doesn't match")]
        public async Task ShareRefusesWithTheCodesMessage(string fileType, string password, string verify, string message)
        {
            var (page, _) = await SharePage();
            var before = Share.LastRequest;
            await Choose(page, fileType, password, verify);

            await ShownPages.Tap(page, "Share");
            await ShownPages.Until(() => _alerts.All.Length > 0);
            Assert.Equal(message, Assert.Single(_alerts.All).Message);
            Assert.Same(before, Share.LastRequest);
        }
    }
}
