/*
 * Drives the LogView part of the signed-in app against a simulated meter: connect from the LogView
 * tab, open a logger from the meter screen, choose days and registers, read, then check the grid,
 * the chart and the saved activity log. The constructor seals the simulator's key under Password
 * into a key file and points the file-picker and meter-file environment variables at it and at a
 * meter description, so connecting meets the protected-logger prompts. Tests that want the default
 * open meter clear the meter-file variable and pass a null password. The steps MeterScreen, Open,
 * PickDays, Read and Rows are internal, so other test classes in the assembly can reuse them, and
 * they build on each other in that order. Forget resets stored choices and the enabled loggers
 * before and after every test, and Dispose also deletes the key file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Keystone.Ports;
using MeterSimulator;
using PeldaVex.Common;
using PeldaVex.Host;
using PeldaVex.LogView;
using PeldaVex.LogView.Common;
using PeldaVex.LogView.Mobile;
using PeldaVex.Tests.AppStart;
using PeldaVex.Tests.LogViewLayer;
using PeldaVex.Views;
using Syncfusion.SfChart.XForms;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfPicker.XForms;
using Unity;
using Xamarin.Forms;
using Xunit;
using Res = Metertool.Localization.Resources;
using StandardTabbed = PeldaVex.LogView.Mobile.StandardLogger.Tabbed;
using IntervalTabbed = PeldaVex.LogView.Mobile.IntervalLogger.Tabbed;

namespace PeldaVex.Tests.Jobs
{
    /// <summary>
    /// Reading the loggers of the default meter, the simulated MULTICAL 603, and of the
    /// simulated flowIQ 2200, whose logger is protected: from a signed-in start, the LogView tab's
    /// connect button (for the flowIQ the key file from the file picker, its password from the
    /// prompt), then a logger tapped on the meter's screen and read on its own page. Each test
    /// starts with no register or axis choice stored and the default loggers.
    /// </summary>
    [Collection("Forms")]
    public class LoggerJobsTests : IDisposable
    {
        /// <summary>
        /// The password the key file is sealed with and, by default, the answer MeterScreen gives
        /// at the password prompt; any other answer makes the unlock fail.
        /// </summary>
        private const string Password = "Secret42";
        /// <summary>
        /// The environment variable through which the file picker is given the key file's path in
        /// these tests.
        /// </summary>
        private const string PickFileSetting = "PELDAVEX_PICK_FILE";
        /// <summary>
        /// Stored choices of settings and of the registers on the two Y axes. Removing them keeps
        /// one test's axis choice from reaching the next, while within a test the choice is
        /// expected to persist.
        /// </summary>
        private static readonly string[] ChoiceKeys = { "SelectedSettings", "SelectedY1Registers", "SelectedY2Registers" };
        /// <summary>
        /// The yearly, monthly and daily loggers; Forget restores this set after tests that enable
        /// only the interval logger or the histogram.
        /// </summary>
        private static readonly List<EnumLoggerName> DefaultLoggers = new List<EnumLoggerName> { EnumLoggerName.YearlyLog, EnumLoggerName.MonthlyLog, EnumLoggerName.DailyLog };
        /// <summary>
        /// Records each alert shown during the test as a title and message pair.
        /// </summary>
        private readonly AlertsShown _alerts = new AlertsShown();
        private readonly string _keyFile;

        public LoggerJobsTests()
        {
            Forget();
            // The key is read from the meters folder next to the test binaries and trimmed so a
            // trailing newline is not part of it. It is sealed for serial 66012345, the serial
            // later looked up in the activity log for the protected meter.
            string key = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "meters", "KWM2200.key")).Trim();
            _keyFile = GarlenorKeyFile.Make(Password, "66012345", key);
            Environment.SetEnvironmentVariable(PickFileSetting, _keyFile);
            Environment.SetEnvironmentVariable(SimulatedMeterPort.MeterFileSetting, Path.Combine(AppContext.BaseDirectory, "meters", "KWM2200.json"));
        }

        public void Dispose()
        {
            _alerts.Dispose();
            Forget();
            Environment.SetEnvironmentVariable(PickFileSetting, null);
            Environment.SetEnvironmentVariable(SimulatedMeterPort.MeterFileSetting, null);
            File.Delete(_keyFile);
        }

        /// <summary>As a new process: nothing chosen, no port kept in the picker, no answer left.</summary>
        private static void Forget()
        {
            SignedIn.Forget();
            foreach (var key in ChoiceKeys)
                Xamarin.Essentials.Preferences.Remove(key);
            // SetLoggerFeatures is a static setting, so a test that enables a single logger would
            // otherwise leave it enabled for the next test.
            ClsFeatures.SetLoggerFeatures(DefaultLoggers);
        }

        /// <summary>Connects from the LogView tab, giving the key file's password (none for an open logger); returns the loaded meter screen.</summary>
        internal static async Task<(App, MainView, TasksView)> MeterScreen(string password = Password)
        {
            // The answers are taken in order: OK for the protected-logger notice, then the
            // password. A null password queues nothing, which suits a meter whose loggers open
            // without a key.
            if (password != null)
            {
                Dialogs.Answers.Enqueue(Res.OK);
                Dialogs.Answers.Enqueue(password);
            }
            var (app, main) = await SignedIn.Start();
            await DetailPages.Connect(main, 0);
            var tasks = await DetailPages.OnTop<TasksView>(main);
            // The meter screen appears before its loggers are loaded, and every later step needs
            // them loaded.
            await ShownPages.Until(() => ((TasksViewModel)tasks.BindingContext).IsLoaded, () => "The loggers were not loaded.");
            return (app, main, tasks);
        }

        /// <summary>Taps the logger in the meter screen's list; returns the page that opens.</summary>
        internal static async Task<T> Open<T>(MainView main, TasksView tasks, EnumLoggerName logger) where T : Page
        {
            // Selecting the list item is what opens the logger page; the item is matched by the
            // display name derived from the logger enum.
            await Device.InvokeOnMainThreadAsync(() =>
            {
                var list = tasks.FindByName<CollectionView>("LoggerList");
                // Single throws if the logger is missing from the list, for example when it is not
                // among the enabled logger features.
                list.SelectedItem = list.ItemsSource.Cast<ContextualScreen>().Single(s => s.DisplayName == ClsFileExtensionAndDescription.GetDescription(logger));
            });
            return await DetailPages.OnTop<T>(main);
        }

        /// <summary>Opens each date picker of the Select page, picks the day of March 2024 and closes it.</summary>
        internal static Task PickDays(Page page, int from, int to) => Device.InvokeOnMainThreadAsync(() =>
        {
            var pickers = ShownPages.Descendants(page).OfType<PeldaVex.LogView.Mobile.Controls.DateTimePicker>().ToList();
            // The page's date pickers are paired with from and to in order; Zip stops at the
            // shorter sequence, so a page with one picker gets only from.
            foreach (var (picker, day) in pickers.Zip(new[] { from, to }))
            {
                var button = ShownPages.Descendants(picker).OfType<Button>().Single();
                // The first click opens the picker; the wheel is set to year, month and a
                // two-digit day (day 5 gives "2024", "03", "05"); the second click closes it.
                button.SendClicked();
                ShownPages.Descendants(picker).OfType<SfPicker>().Single().SelectedItem = new ObservableCollection<string> { "2024", "03", $"{day:00}" };
                button.SendClicked();
            }
        });

        /// <summary>Taps the Select page's read button; waits until the spinner stops.</summary>
        internal static async Task Read(StandardTabbed page)
        {
            // The read button is a Forms9Patch StateButton, and the cast to IButtonController
            // gives access to SendClicked.
            await Device.InvokeOnMainThreadAsync(() => ((IButtonController)ShownPages.Descendants(page).OfType<Forms9Patch.StateButton>().Single()).SendClicked());
            // Results are only checked after IsReading drops back to false; checking earlier would
            // see a grid that is still filling.
            await ShownPages.Until(() => !((StandardLoggerViewModel)page.BindingContext).IsReading, () => "The read did not end.");
        }

        private static T Single<T>(Page page) where T : Element => ShownPages.Descendants(page).OfType<T>().Single();

        /// <summary>The grid's rows, each cell under its column's heading.</summary>
        internal static Task<List<Dictionary<string, object>>> Rows(Page page) => Device.InvokeOnMainThreadAsync(() =>
        {
            var grid = Single<SfDataGrid>(page);
            // Each record is a dictionary keyed by column mapping name; it is rekeyed by header
            // text, so tests look cells up under the headings the user sees.
            return grid.View.Records.Cast<IDictionary<string, object>>().Select(row => grid.Columns.ToDictionary(c => c.HeaderText, c => row[c.MappingName])).ToList();
        });

        /// <summary>Turns on the switch of the register in the Y axis 1 page's list.</summary>
        private static Task ShowOnY1(Page yAxis1, string register) => Device.InvokeOnMainThreadAsync(() =>
        {
            // Matches the one list item whose RegisterGraph id begins with the given text; Single
            // fails if none or several begin with it.
            var item = ItemViews.Of(Single<CollectionView>(yAxis1)).Single(v => ((RegisterGraph)v.BindingContext).Id.StartsWith(register));
            ShownPages.Descendants(item).OfType<Switch>().Single().IsToggled = true;
        });

        [Fact]
        public async Task DailyLoggerReadFillsTableAndChartAndIsSavedToTheActivityLog()
        {
            // With no meter file, the default meter answers, and its loggers need no key, hence
            // MeterScreen(null).
            Environment.SetEnvironmentVariable(SimulatedMeterPort.MeterFileSetting, null);
            var (_, main, tasks) = await MeterScreen(null);
            var logger = await Open<StandardTabbed>(main, tasks, EnumLoggerName.DailyLog);
            // The standard logger page has five tabs; Children[1] is the Y axis 1 page used below.
            Assert.Equal(5, logger.Children.Count);

            await Read(logger);
            // A read before any register is chosen must raise the select-registers alert.
            Assert.Contains((Res.SelectRegisters, Res.SelectOneOrMoreRegisters), _alerts.All);

            await PickDays(logger, 1, 5);
            // Ticking the page's single check box is what lets the second read fetch registers,
            // including the volume register found below.
            await Device.InvokeOnMainThreadAsync(() => Single<CheckBox>(logger).IsChecked = true);
            await Read(logger);

            var volume = Translation("r000068");
            var rows = await Rows(logger);
            // Rows come newest first, so days 1 to 5 give 5, 4, 3, 2 and 1 March 2024.
            Assert.Equal(Enumerable.Range(1, 5).Reverse().Select(day => (object)new DateTime(2024, 3, day)), rows.Select(r => r[Res.Date]));
            var heading = rows[0].Keys.Single(k => k.StartsWith(volume));
            Assert.True(heading.EndsWith("[m3]"), heading);
            // Volume falls by 1.20 per earlier day, from 1221.96 on the 5th to 1217.16 on the 1st.
            Assert.Equal(new object[] { 1221.96m, 1220.76m, 1219.56m, 1218.36m, 1217.16m }, rows.Select(r => r[heading]));

            var chart = Single<SfChart>(logger);
            // No register is on an axis yet, so the chart has no series until the volume switch on
            // the Y axis 1 page is on.
            Assert.Empty(chart.Series);
            await ShowOnY1(logger.Children[1], volume);
            var series = Assert.IsType<FastLineSeries>(Assert.Single(chart.Series));
            // The one line series carries the same five values, in the same order as the grid.
            Assert.Equal(new[] { 1221.96m, 1220.76m, 1219.56m, 1218.36m, 1217.16m }, series.ItemsSource.Cast<DataPoint>().Select(p => p.Value));
            Assert.DoesNotContain(_alerts.All, alert => alert.Title == Res.Error);

            // Two Back steps leave the logger page and the meter screen; once the device view is
            // on top, the session's saved entry is checked.
            await HostApp.Back();
            await HostApp.Back();
            await DetailPages.OnTop<DeviceView>(main);
            var saved = SavedEntry("71234567");
            // The saved entry is named after the daily logger's description, typed StandardLogger,
            // and holds the five read rows in its Register table.
            Assert.Equal((ClsFileExtensionAndDescription.GetDescription(EnumLoggerName.DailyLog), "StandardLogger", 5),
                (saved.Name, saved.Type, saved.Data.Tables["Register"].Rows.Count));
        }

        /// <summary>
        /// On the flowIQ, whose loggers the key file unlocks, the Y axis 1 switch turns the series to bars;
        /// leaving the logger and reading again keeps the register and the bars.
        /// </summary>
        [Fact]
        public async Task AxisChoiceSwitchesBetweenLineAndBarAndIsKeptForTheNextRead()
        {
            var (_, main, tasks) = await MeterScreen();
            // Connecting to the protected meter raises only the protected-logger notice, and the
            // key unlocks every logger screen for reading.
            Assert.Equal(new[] { (Res.ProtectedLogger, Res.SelectGarlenorFile) }, _alerts.All);
            Assert.All(((TasksViewModel)tasks.BindingContext).Items.Cast<StandardLoggerViewModel>(), screen => Assert.True(screen.CanRead));
            var logger = await Open<StandardTabbed>(main, tasks, EnumLoggerName.DailyLog);
            await PickDays(logger, 9, 11);
            await Device.InvokeOnMainThreadAsync(() => Single<CheckBox>(logger).IsChecked = true);
            await Read(logger);
            var volume = Translation("r000068");
            await ShowOnY1(logger.Children[1], volume);

            // The first switch on the Y axis 1 page is the one that turns the line into a single
            // column series.
            await Device.InvokeOnMainThreadAsync(() => ShownPages.Descendants(logger.Children[1]).OfType<Switch>().First().IsToggled = true);
            Assert.IsType<ColumnSeries>(Assert.Single(Single<SfChart>(logger).Series));

            await HostApp.Back();
            // Reopening builds a new page, so the register and the bars can only come from the
            // stored choices, not from the old page.
            logger = await Open<StandardTabbed>(main, tasks, EnumLoggerName.DailyLog);
            await Read(logger);
            Assert.Empty(Single<SfChart>(logger).Series);
            await Device.InvokeOnMainThreadAsync(() =>
            {
                var kept = ItemViews.Of(Single<CollectionView>(logger.Children[1])).Select(v => ShownPages.Descendants(v).OfType<Switch>().Single()).ToList();
                Assert.True(Assert.Single(kept).IsToggled);
            });
            var series = Assert.IsType<ColumnSeries>(Assert.Single(Single<SfChart>(logger).Series));
            // Days 9 to 11 give three data points.
            Assert.Equal(3, series.ItemsSource.Cast<DataPoint>().Count());
        }

        /// <summary>Below its list the meter screen picks a logger, whose register switches Select all and Select none set; Read without one asks for it.</summary>
        [Fact]
        public async Task TheMeterScreensPickerSelectsAllOrNoRegistersAndReadAsksForOne()
        {
            Environment.SetEnvironmentVariable(SimulatedMeterPort.MeterFileSetting, null);
            var (_, _, tasks) = await MeterScreen(null);
            var picker = tasks.FindByName<Picker>("LoggerPicker");
            await Device.InvokeOnMainThreadAsync(() => picker.SelectedItem = picker.ItemsSource.Cast<ContextualScreen>()
                .Single(s => s.DisplayName == ClsFileExtensionAndDescription.GetDescription(EnumLoggerName.DailyLog)));
            // The picked logger's registers sit in the stack inside the page's only ScrollView and
            // appear only after the selection is handled, hence the wait.
            var registers = (StackLayout)((StackLayout)tasks.Content).Children.OfType<ScrollView>().Single().Content;
            await ShownPages.Until(() => registers.Children.Count > 0, () => "The logger's registers are not shown.");

            // Each button is clicked and checked in one main-thread call. Select all must turn
            // every switch on and Select none every switch off, leaving nothing selected for Read.
            foreach (var (button, on) in new[] { ("SelectAllButton", true), ("SelectNoneButton", false) })
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    tasks.FindByName<Button>(button).SendClicked();
                    Assert.All(ShownPages.Descendants(registers).OfType<Switch>(), register => Assert.Equal(on, register.IsToggled));
                });
            await Device.InvokeOnMainThreadAsync(() => tasks.FindByName<Button>("ReadButton").SendClicked());

            // Waits for the select-registers alert that Read raises when no register is selected.
            await ShownPages.Until(() => _alerts.Contains(Res.SelectRegisters, Res.SelectOneOrMoreRegisters), () => "Read did not ask for registers.");
        }

        /// <summary>A wrong key-file password: the unlock fails, which the code reports as a lost connection, and no logger can be read.</summary>
        [Fact]
        public async Task WrongKeyFilePasswordSaysConnectionLostAndLeavesTheLoggersUnreadable()
        {
            // With the wrong password, both queued answers are still taken, as the empty queue
            // checked below shows.
            var (_, main, tasks) = await MeterScreen("Wrong");

            Assert.Contains((Res.ProtectedLogger, Res.SelectGarlenorFile), _alerts.All);
            Assert.Empty(Dialogs.Answers);
            // The last alert is the lost-connection error, and every logger screen reports an
            // empty log, so the daily logger's read button stays disabled.
            Assert.Equal((Res.Error, Res.LostTheConnectionToTheMeter), _alerts.All.Last());
            Assert.All(((TasksViewModel)tasks.BindingContext).Items.Cast<StandardLoggerViewModel>(), screen => Assert.Equal(Res.TheLogIsEmpty, screen.ActualLogDepth));
            var logger = await Open<StandardTabbed>(main, tasks, EnumLoggerName.DailyLog);
            Assert.False(await Device.InvokeOnMainThreadAsync(() => Single<Forms9Patch.StateButton>(logger).IsEnabled));
        }

        [Fact]
        public async Task IntervalLoggerSwitchedOnReadsTheChosenRegisterOnItsScreen()
        {
            // Only the interval logger is enabled, so it is the one logger in the list.
            ClsFeatures.SetLoggerFeatures(new List<EnumLoggerName> { EnumLoggerName.IntervalLogger });
            var (_, main, tasks) = await MeterScreen();
            var logger = await Open<IntervalTabbed>(main, tasks, EnumLoggerName.IntervalLogger);

            await Device.InvokeOnMainThreadAsync(() =>
            {
                var entries = ShownPages.Descendants(logger).OfType<Entry>().ToList();
                // The first two entries on the page each get 1 before Start is clicked.
                entries[0].Text = "1";
                entries[1].Text = "1";
                // Register 68 is the one whose resource key is r000068: the column checked in the
                // grid and in the saved table.
                var volume = ItemViews.Of(Single<CollectionView>(logger.Children[0])).Single(v => ((RegisterSelection)v.BindingContext).Register.RegisterId == 68);
                ShownPages.Descendants(volume).OfType<Switch>().Single().IsToggled = true;
                ShownPages.Descendants(logger).OfType<Button>().Single(b => b.Text == Res.Start).SendClicked();
            });

            // IsReading is read by reflection, so any binding context with a bool IsReading
            // property works here.
            await ShownPages.Until(() => !(bool)logger.BindingContext.GetType().GetProperty("IsReading").GetValue(logger.BindingContext), () => "The reading did not end.");
            var row = Assert.Single(await Rows(logger));
            // One reading row, whose volume cell, found by the translated heading prefix, holds
            // 109.75.
            Assert.Equal(109.75m, row.Single(c => c.Key.StartsWith(Translation("r000068"))).Value);

            await HostApp.Back();
            await HostApp.Back();
            await DetailPages.OnTop<DeviceView>(main);
            var saved = SavedEntry("66012345");
            // The saved table keys the value by the raw register key r000068, not by the
            // translated heading.
            Assert.Equal(("IntervalLogger", 109.75m), (saved.Type, saved.Data.Tables["Register"].Rows[0]["r000068"]));
        }

        [Fact]
        public async Task HistogramSwitchedOnReadsItsBinsOnItsScreen()
        {
            ClsFeatures.SetLoggerFeatures(new List<EnumLoggerName> { EnumLoggerName.Histogram });
            var (_, main, tasks) = await MeterScreen();
            var histogram = await Open<ContentPage>(main, tasks, EnumLoggerName.Histogram);
            // The histogram opens as a plain ContentPage whose content is the HistogramLoggerView.
            Assert.IsType<HistogramLoggerView>(histogram.Content);

            await Device.InvokeOnMainThreadAsync(() => ShownPages.Descendants(histogram).OfType<Button>().Single(b => b.Text == Res.Read).SendClicked());

            // The read counts as done once the grid holds all 12 bins.
            await ShownPages.Until(() => Single<SfDataGrid>(histogram).View.Records.Count == 12, () => "The bins were not shown.");
            var rows = await Rows(histogram);
            // The first bin spans 0 to 0.01 and the last spans 4 to 10, each with volume 0.5.
            Assert.Equal(new object[] { 0m, 0.01m, 0.5m }, new[] { rows[0][Res.Minimum], rows[0][Res.Maximum], rows[0][Res.Volume] });
            Assert.Equal(new object[] { 4m, 10m, 0.5m }, new[] { rows[11][Res.Minimum], rows[11][Res.Maximum], rows[11][Res.Volume] });
        }

        /// <summary>With the meter silent, Read asks to reconnect it; once the meter answers again, Read is enabled again.</summary>
        [Fact]
        public async Task HistogramReadWithTheMeterSilentAsksToReconnectAndLeavesReadEnabled()
        {
            ClsFeatures.SetLoggerFeatures(new List<EnumLoggerName> { EnumLoggerName.Histogram });
            var (_, main, tasks) = await MeterScreen();
            var histogram = await Open<ContentPage>(main, tasks, EnumLoggerName.Histogram);
            // The port registered under the name Usb is the simulator in these tests; it is cast
            // so it can be told to stop answering.
            var eye = (SimulatedMeterPort)HostApp.Container.Resolve<INativeSerial>("Usb");
            eye.Fault = ReplyFault.Silent;

            await ShownPages.Tap(histogram, Res.Read);
            await ShownPages.Until(() => _alerts.Contains(Res.Message, Res.PleaseReconnectTheMeterBeforeReadingIt), () => "Read did not ask to reconnect the meter.");
            // The fault is cleared after the reconnect message appears, so the read button must
            // become enabled again while the meter answers.
            eye.Fault = ReplyFault.None;

            await ShownPages.Until(() => ShownPages.Descendants(histogram).OfType<Button>().Single(b => b.Text == Res.Read).IsEnabled, () => "Read stayed disabled.");
        }

        /// <summary>
        /// Looks up the translation of a raw register key; the grid headings begin with this text.
        /// </summary>
        private static string Translation(string register) => Res.ResourceManager.GetString(register);

        /// <summary>The single entry of the newest stored LogView session of the meter with this serial number.</summary>
        private static (string Name, string Type, DateTime Date, DataSet Data) SavedEntry(string serialNo)
        {
            // Opens the LogView activity log under the signed-in user's path, from which the saved
            // sessions are read.
            var log = new ActivityLog(null);
            log.SetupLog(new PeldaVex.Common.LogView());
            log.ChangePath(SignedIn.UserId);
            // Picks this serial's newest session by activity date; Last throws if the meter has
            // none, which fails the test.
            var session = log.GetActivities().Where(a => a.SerialNumber == serialNo).OrderBy(a => a.ActivityDate).Last();
            return Assert.Single(log.LoadLogEntries(session));
        }
    }
}
