/*
 * Runs the configuration screen end to end from a signed-in app start. Each test connects through
 * DetailPages from the main view and waits for the first read to end. It then edits tab views by
 * typing into entries, setting pickers or tapping buttons, taps Read or Write, and checks the tab
 * state labels, the simulated meter's registers, the alerts shown and the activity log. Helpers
 * find a tab's part of the "Tabs" layout by the text of its first label and touch views only
 * through Device.InvokeOnMainThreadAsync. Static state the start depends on (stored user, picker
 * port, dialog answers, meter file and scanner image settings) is cleared before and after each
 * test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Keystone.Ports;
using MeterSimulator;
using PeldaVex.Common;
using PeldaVex.ConfigView;
using PeldaVex.ConfigView.Mobile;
using PeldaVex.Host;
using PeldaVex.Tests.AppStart;
using PeldaVex.Views;
using Syncfusion.SfPicker.XForms;
using Unity;
using Xamarin.Forms;
using Xunit;
using Res = Metertool.Localization.Resources;

namespace PeldaVex.Tests.Jobs
{
    /// <summary>
    /// Reading and writing the meter's configuration from a signed-in start: the
    /// Configuration tab's connect button over the USB eye (the simulated MULTICAL 603 unless a
    /// test names another meter file), then ConfigurationView's tab views, Read and Write.
    /// </summary>
    [Collection("Forms")]
    public class ConfigJobsTests : IDisposable
    {
        /// <summary>Target dates show as month and day with the date separator between.</summary>
        private static readonly string Sep = CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator;
        /// <summary>
        /// Collects the alerts shown during the test as (title, message) pairs; tests compare its
        /// All against pairs such as (Res.Error, Res.UnableToReadValues).
        /// </summary>
        private readonly AlertsShown _alerts = new AlertsShown();
        /// <summary>
        /// Temporary meter files a test writes; Dispose deletes each one.
        /// </summary>
        private readonly List<string> _files = new List<string>();

        /// <summary>
        /// Clears stored state before the test as well as after it, so whatever an earlier test
        /// left does not reach this test's start.
        /// </summary>
        public ConfigJobsTests() => Forget();

        public void Dispose()
        {
            _alerts.Dispose();
            Forget();
            // With the setting cleared, later starts no longer read the meter file a test named.
            Environment.SetEnvironmentVariable(SimulatedMeterPort.MeterFileSetting, null);
            // Without this, the next scan would still see the image a test named.
            Environment.SetEnvironmentVariable(ZXing.Mobile.MobileBarcodeScanner.ImageSetting, null);
            _files.ForEach(File.Delete);
        }

        /// <summary>As a new process: no port kept in the picker, no answer left.</summary>
        private static void Forget()
        {
            // SignedIn.Forget removes the stored user, licence and login preferences, clears the
            // picker's port and empties the queued dialog answers.
            SignedIn.Forget();
            DetailPages.ForgetPort();
        }

        /// <summary>Connects from the Configuration tab; returns the screen once its first read is over.</summary>
        private static async Task<(App, MainView, ConfigurationView)> Configuration()
        {
            // Stores the user, accepts the licence if its page shows, enters the PIN and returns
            // once MainView is shown.
            var (app, main) = await SignedIn.Start();
            await DetailPages.Connect(main, 1);
            var page = await DetailPages.OnTop<ConfigurationView>(main);
            // Until polls on the UI thread 400 times, 50 ms apart, so a first read that has not
            // ended after about 20 seconds fails with this message.
            await ShownPages.Until(() => Model(page).CanReadData && !Model(page).IsReading, () => "The first read did not end.");
            return (app, main, page);
        }

        /// <summary>
        /// The cast fails if the page's binding context is anything other than a
        /// ConfigurationViewModel.
        /// </summary>
        private static ConfigurationViewModel Model(Page page) => (ConfigurationViewModel)page.BindingContext;

        /// <summary>
        /// The cast holds only while the container resolves "Usb" to a SimulatedMeterPort.
        /// </summary>
        private static SimulatedMeterPort UsbEye => (SimulatedMeterPort)HostApp.Container.Resolve<INativeSerial>("Usb");

        private static SimulatedMeter Meter => UsbEye.Meter;

        private static decimal Register(ushort id) => Meter.Registers[id].ToNumber();

        /// <summary>
        /// Changes the meter behind the app's back; the screen sees the new value only on its next
        /// read.
        /// </summary>
        private static void SetRegister(ushort id, decimal value)
        {
            var r = Meter.Registers[id];
            // Keeps the register's unit and length; the mask keeps the low six bits of the old
            // byte, so 0xC2 would pass on as 0x02.
            Meter.Registers[id] = MeterRegister.FromNumber(id, r.Unit, r.Length, (byte)(r.SignExponent & 0x3F), value);
        }

        /// <summary>A tab's part of the list: its name and state, then its own view.</summary>
        private static StackLayout Tab(Page page, string name) =>
            page.FindByName<StackLayout>("Tabs").Children.Cast<StackLayout>()
                .Single(t => ((Label)((StackLayout)t.Children[0]).Children[0]).Text == name);

        /// <summary>
        /// The second label of a tab's header row holds its state as the enum member's name, which
        /// is why tests compare it with nameof.
        /// </summary>
        private static Task<string> State(Page page, string name) =>
            Device.InvokeOnMainThreadAsync(() => ((Label)((StackLayout)Tab(page, name).Children[0]).Children[1]).Text);

        /// <summary>
        /// Descendants yields each child before that child's own descendants, so entries come in
        /// layout order, top to bottom.
        /// </summary>
        private static Task<List<string>> Entries(Page page, string name) =>
            Device.InvokeOnMainThreadAsync(() => ShownPages.Descendants(Tab(page, name)).OfType<Entry>().Select(e => e.Text).ToList());

        /// <summary>Types into the tab's index-th entry and presses enter.</summary>
        private static Task Type(Page page, string name, int index, string text) => Device.InvokeOnMainThreadAsync(() =>
        {
            // The index counts entries in the same layout order that Entries uses.
            var entry = ShownPages.Descendants(Tab(page, name)).OfType<Entry>().ElementAt(index);
            entry.Text = text;
            // Raises Completed as the enter key would; setting Text alone does not.
            entry.SendCompleted();
        });

        /// <summary>
        /// Single throws if the tab holds no picker or more than one.
        /// </summary>
        private static Task<Picker> Picker(Page page, string name) =>
            Device.InvokeOnMainThreadAsync(() => ShownPages.Descendants(Tab(page, name)).OfType<Picker>().Single());

        /// <summary>The date and time tab's button, which shows the time and opens the picker.</summary>
        private static Task<string> ShownTime(Page page) =>
            Device.InvokeOnMainThreadAsync(() => ShownPages.Descendants(Tab(page, Res.ChangeDateAndTime)).OfType<Button>().First().Text);

        /// <summary>Opens the date and time picker, picks year, month, day, hour and minute, closes it.</summary>
        private static Task PickTime(Page page, params string[] columns) => Device.InvokeOnMainThreadAsync(() =>
        {
            var button = ShownPages.Descendants(Tab(page, Res.ChangeDateAndTime)).OfType<Button>().First();
            // The first click opens the picker; the second, after the columns are set, closes it.
            button.SendClicked();
            ShownPages.Descendants(Tab(page, Res.ChangeDateAndTime)).OfType<SfPicker>().Single().SelectedItem = new System.Collections.ObjectModel.ObservableCollection<string>(columns);
            button.SendClicked();
        });

        /// <summary>Taps Read or Write; waits until the spinner has come and gone.</summary>
        private static async Task Tap(Page page, string button)
        {
            var model = Model(page);
            // Continuations run asynchronously so the awaiting test does not resume inside the
            // PropertyChanged raise.
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var started = false;
            // A false IsReading counts only after a true one has been seen, so a notification
            // raised before the spinner appears does not end the wait early.
            PropertyChangedEventHandler changed = (s, e) =>
            {
                if (e.PropertyName != nameof(model.IsReading)) return;
                if (model.IsReading) started = true;
                else if (started) done.TrySetResult(true);
            };
            // Subscribed before the click so a quick start of the read is not missed.
            model.PropertyChanged += changed;
            await Device.InvokeOnMainThreadAsync(() => page.FindByName<Button>(button).SendClicked());
            // If the 30-second delay wins, Assert.Same fails the test.
            Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(30000)));
            model.PropertyChanged -= changed;
            // IsReading falling is not enough; the buttons are usable again only when CanReadData
            // returns.
            await ShownPages.Until(() => model.CanReadData);
        }

        /// <summary>Leaves the screen, which ends its log; returns the entries of the meter's newest session.</summary>
        private static async Task<List<(string Name, string Type, DateTime Date, string Data)>> Logged(MainView main, string serialNo)
        {
            // Leaving the screen ends its log, so the entries below include this screen's session.
            await HostApp.Back();
            await DetailPages.OnTop<DeviceView>(main);
            var log = new ActivityLog(null);
            log.SetupLog(new PeldaVex.Common.ConfigView());
            // Reads the log kept under the signed-in user's id.
            log.ChangePath(SignedIn.UserId);
            // Takes the meter's latest session by date; Last throws if the meter has none.
            var session = log.GetActivities().Where(a => a.SerialNumber == serialNo).OrderBy(a => a.ActivityDate).Last();
            return log.LoadConfigurationLogEntries(session).ToList();
        }

        [Fact]
        public async Task ConnectReadsEveryTabOfTheMc603AndReadAgainShowsTheMetersNewValues()
        {
            var (_, main, page) = await Configuration();

            // The "g" format drops the seconds, so the meter's 14:25:30 shows as 14:25 in the
            // current culture.
            Assert.Equal(new DateTime(2024, 3, 15, 14, 25, 30).ToString("g"), await ShownTime(page));
            Assert.Equal(new[] { "12345678" }, await Entries(page, Res.CustomerNo));
            Assert.Equal(new[] { "12", "0", "0" }, await Entries(page, Res.BusAddresses));
            // A target date shows as two-digit month and day joined by the culture's date
            // separator.
            Assert.Equal(new[] { $"06{Sep}01", "01", $"00{Sep}00", "00" }, await Entries(page, "Target dates"));
            Assert.Equal(new[] { "60" }, await Entries(page, $"{Res.MinMaxForPAndQ} [{Res.Minutes}]"));
            Assert.Equal(new[] { "0.15" }, await Entries(page, "T Offset"));
            Assert.Equal("(3) kWh", (await Picker(page, "Measuring unit")).SelectedItem);
            Assert.Equal("No reset", (await Picker(page, "Reset")).SelectedItem);
            // The MC603 screen has 10 tabs, and the page title is the view model's DisplayName.
            Assert.Equal(("MULTICAL® 603", Model(page).DisplayName, 10), (Model(page).ConnectedMeter.Name, page.Title, Model(page).Items.Count));
            // Each tab shows its own view, none the label a view not found leaves.
            Assert.DoesNotContain(await Device.InvokeOnMainThreadAsync(() => page.FindByName<StackLayout>("Tabs").Children
                .Select(t => ((ContentView)((StackLayout)t).Children[1]).Content).ToList()), view => view is Label);
            // A tab's state label must read ReadOk once the first read is over.
            foreach (var tab in Model(page).Items)
                Assert.Equal(nameof(RegisterState.ReadOk), await State(page, tab.Name));
            Assert.True(await Device.InvokeOnMainThreadAsync(() => page.FindByName<Button>("WriteButton").IsEnabled));

            SetRegister(1010, 87654321);
            // Register 327 holds the date as MMdd, so 1231 shows as 12, separator, 31.
            SetRegister(327, 1231);
            await Tap(page, "ReadButton");

            Assert.Equal(new[] { "87654321" }, await Entries(page, Res.CustomerNo));
            Assert.Equal($"12{Sep}31", (await Entries(page, "Target dates"))[0]);
            Assert.Empty(_alerts.All);
            var reads = (await Logged(main, "71234567")).Where(e => (e.Name, e.Type) == ("Configuration", "Read")).ToList();
            Assert.Contains(reads, e => JsonSerializer.Deserialize<Dictionary<string, string>>(e.Data)["4112"] == "87654321");
        }

        /// <summary>Once the first tab is read again the meter's replies fail their checksum: the read stops there.</summary>
        [Fact]
        public async Task AReadThatFailsPartWayMarksTheRemainingTabsReadFailed()
        {
            var (_, _, page) = await Configuration();
            var first = Model(page).Items[0];
            first.PropertyChanged += (sender, e) =>
            {
                // The handler is attached after the first read, so it acts during the re-read:
                // once the first tab is ReadOk again, every later reply carries a bad CRC.
                if (e.PropertyName == nameof(first.RegisterState) && first.RegisterState == RegisterState.ReadOk)
                    UsbEye.Fault = ReplyFault.BadCrc;
            };

            await Device.InvokeOnMainThreadAsync(() => page.FindByName<Button>("ReadButton").SendClicked());

            // The click is not awaited through Tap; the failed read is seen through its alert.
            await ShownPages.Until(() => _alerts.All.Length > 0);
            Assert.Equal(new[] { (Res.Error, Res.UnableToReadValues) }, _alerts.All);
            Assert.Equal(nameof(RegisterState.ReadOk), await State(page, first.Name));
            foreach (var tab in Model(page).Items.Skip(1))
                Assert.Equal(nameof(RegisterState.ReadFailed), await State(page, tab.Name));
        }

        /// <summary>
        /// The simulated meter takes a write only with its password; T offset, changed on the meter
        /// meanwhile, is not among the tabs sent.
        /// </summary>
        [Fact]
        public async Task WriteSendsTheChangedTabsInTheSetupLoopAndReadShowsThem()
        {
            var (_, main, page) = await Configuration();
            // Changed on the meter after the screen read it; since its tab is not edited, the
            // write must leave -1.5 in place.
            SetRegister(345, -1.5m);

            await PickTime(page, "2025", "06", "01", "09", "30");
            await Type(page, Res.CustomerNo, 0, "1234567890");
            await Type(page, Res.BusAddresses, 0, "25");
            await Type(page, "Target dates", 0, $"12{Sep}31");
            await Device.InvokeOnMainThreadAsync(async () => (await Picker(page, "Measuring unit")).SelectedItem = "(2) GJ");
            // Editing a tab marks it ValueChanged before anything is written.
            Assert.Equal(nameof(RegisterState.ValueChanged), await State(page, "Target dates"));
            await Tap(page, "WriteButton");

            var written = new[] { Res.ChangeDateAndTime, Res.CustomerNo, Res.BusAddresses, "Target dates", "Measuring unit" };
            foreach (var tab in Model(page).Items)
                Assert.Equal(written.Contains(tab.Name) ? nameof(RegisterState.ProgrammingOk) : nameof(RegisterState.NotInitialized), await State(page, tab.Name));
            // The clock is split across two registers: date as yyMMdd in 1003 (250601) and time as
            // HHmmss in 1002, where 09:30:30 reads 93030.
            Assert.Equal((250601m, 93030m), (Register(1003), Register(1002)));
            // The ten-digit customer number is split: 1234567890 gives 12 in register 112 and
            // 34567890 in register 1010.
            Assert.Equal((12m, 34567890m, 25m, 1231m, 2m), (Register(112), Register(1010), Register(0xB6), Register(327), Register(271)));
            Assert.Equal((4m, -1.5m), (Register(SimulatedMeter.SetupLoopRegister), Register(345)));

            await Tap(page, "ReadButton");

            // The re-read shows the seconds the meter holds as 09:30:30, formatted with "g".
            Assert.Equal(new DateTime(2025, 6, 1, 9, 30, 30).ToString("g"), await ShownTime(page));
            Assert.Equal(new[] { "1234567890" }, await Entries(page, Res.CustomerNo));
            Assert.Equal(new[] { "25", "0", "0" }, await Entries(page, Res.BusAddresses));
            Assert.Equal($"12{Sep}31", (await Entries(page, "Target dates"))[0]);
            Assert.Equal("(2) GJ", (await Picker(page, "Measuring unit")).SelectedItem);
            Assert.Equal(new[] { "-1.50" }, await Entries(page, "T Offset"));
            Assert.Empty(_alerts.All);
            var write = Assert.Single(await Logged(main, "71234567"), e => e.Type == "Write");
            Assert.Equal("1234567890", JsonSerializer.Deserialize<Dictionary<string, string>>(write.Data)["4112"]);
        }

        /// <summary>
        /// The MULTICAL 803 asks for a reset after its target dates, which restarts the meter and so
        /// ends the setup loop the write entered.
        /// </summary>
        [Fact]
        public async Task PhoneTimeAndATargetDateOnTheMc803AreWrittenThenTheMeterIsReset()
        {
            // Comments in the meter file are skipped so it can be parsed as JSON.
            var mc803 = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "meters", "MC603.json")), null,
                new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
            // This meter type makes the screen name the meter MULTICAL 803, as checked below.
            mc803["meterType"] = 0x1C01;
            // Adds registers 0x273 and 0x275, each with unit 51, length 1 and value 0.
            foreach (var slot in new[] { 0x273, 0x275 })
                mc803["registers"].AsArray().Add(new JsonObject { ["id"] = slot, ["unit"] = 51, ["length"] = 1, ["value"] = 0 });
            var file = Path.GetTempFileName();
            _files.Add(file);
            File.WriteAllText(file, mc803.ToJsonString());
            // Set before Configuration starts the app, so the simulated port reads this file
            // instead of the default one.
            Environment.SetEnvironmentVariable(SimulatedMeterPort.MeterFileSetting, file);
            var (_, _, page) = await Configuration();
            Assert.Equal("MULTICAL® 803", Model(page).ConnectedMeter.Name);

            await ShownPages.Tap(Tab(page, Res.ChangeDateAndTime), Res.UsePhoneTime);
            await Type(page, "Target dates", 0, $"02{Sep}28");
            await Tap(page, "WriteButton");

            // Pads both registers to six digits and joins them, so 250601 and 93030 parse as
            // 2025-06-01 09:30:30.
            var meterTime = DateTime.ParseExact($"{Register(1003):000000}{Register(1002):000000}", "yyMMddHHmmss", null);
            // The phone time written must fall within the minute before this check.
            Assert.InRange(meterTime, DateTime.Now.AddMinutes(-1), DateTime.Now);
            Assert.Equal(228m, Register(327));
            Assert.Equal(1m, Register(SimulatedMeter.SetupLoopRegister));
            Assert.Equal(nameof(RegisterState.ProgrammingOk), await State(page, "Target dates"));
            Assert.Empty(_alerts.All);
        }

        [Fact]
        public async Task APrimaryAddressOutOfRangeIsMarkedAndNotWritten()
        {
            var (_, _, page) = await Configuration();

            // 300 makes the tab's state ValidationError, as checked on the next line.
            await Type(page, Res.BusAddresses, 0, "300");
            Assert.Equal(nameof(RegisterState.ValidationError), await State(page, Res.BusAddresses));
            await Tap(page, "WriteButton");

            // The invalid tab is skipped by the write and left NotInitialized.
            Assert.Equal(nameof(RegisterState.NotInitialized), await State(page, Res.BusAddresses));
            // The bus address register is still 12 and the setup loop register is still 0.
            Assert.Equal((12m, 0m), (Register(0xB6), Register(SimulatedMeter.SetupLoopRegister)));
            Assert.Empty(_alerts.All);
        }

        /// <summary>Register 290 at 0: the meter does not allow the setup loop.</summary>
        [Fact]
        public async Task ARefusedSetupLoopSaysSoAndMarksTheTabsUnwritten()
        {
            var (_, _, page) = await Configuration();
            // Set after the first read, so only the write meets the refusal.
            SetRegister(290, 0);

            await Type(page, Res.CustomerNo, 0, "42");
            await Tap(page, "WriteButton");

            await ShownPages.Until(() => _alerts.All.Length > 0);
            Assert.Equal(new[] { (Res.Error, Res.ItIsNotPossibleToEnterTheSetupLoop) }, _alerts.All);
            Assert.Equal(nameof(RegisterState.EnterSetupLoopFailed), await State(page, Res.CustomerNo));
            // The customer number on the meter stays as it was before the write.
            Assert.Equal(12345678m, Register(1010));
            // After the refused setup loop, Write is disabled.
            Assert.False(await Device.InvokeOnMainThreadAsync(() => page.FindByName<Button>("WriteButton").IsEnabled));
        }

        /// <summary>Another serial number now answers at the eye.</summary>
        [Fact]
        public async Task ReadAfterTheMeterWasSwappedAsksToReconnect()
        {
            var (_, _, page) = await Configuration();
            // The serial number read at connect was 71234567; this one differs by one.
            SetRegister(SimulatedMeter.SerialNoRegister, 71234568);

            await Device.InvokeOnMainThreadAsync(() => page.FindByName<Button>("ReadButton").SendClicked());

            await ShownPages.Until(() => _alerts.All.Length > 0);
            Assert.Equal(new[] { (Res.Error, Res.PleaseReconnectTheMeterBeforeReadingIt) }, _alerts.All);
            // Polled, since Write may be disabled only after the alert has appeared.
            await ShownPages.Until(() => !page.FindByName<Button>("WriteButton").IsEnabled, () => "Write stayed enabled.");
            // The entries keep the values of the first read.
            Assert.Equal(new[] { "12345678" }, await Entries(page, Res.CustomerNo));
        }

        /// <summary>
        /// The camera sees TOffsetQr.png beside this file, a QR code of "PT500 (TOFF: -0.12)" (made
        /// with ZXing.Net's writer; the served package writes pixels, not PNG files).
        /// </summary>
        [Fact]
        public async Task TheQrScanTakesTheTOffsetFromTheCodeAndWriteSendsIt()
        {
            // Set before the start so the scanner sees this image.
            Environment.SetEnvironmentVariable(ZXing.Mobile.MobileBarcodeScanner.ImageSetting, Path.Combine(Here(), "TOffsetQr.png"));
            var (_, _, page) = await Configuration();

            // The scan button is a Forms9Patch.Button, tapped through IButtonController.
            await Device.InvokeOnMainThreadAsync(() =>
                ((IButtonController)ShownPages.Descendants(Tab(page, "T Offset")).OfType<Forms9Patch.Button>().Single()).SendClicked());
            // The scanned value reaches the view model asynchronously, so it is polled.
            await ShownPages.Until(() => ((TOffsetViewModel)Tab(page, "T Offset").BindingContext).TOffset == -0.12m, () => "No T offset was scanned.");
            Assert.Equal(new[] { "-0.12" }, await Entries(page, "T Offset"));
            await Tap(page, "WriteButton");

            Assert.Equal(nameof(RegisterState.ProgrammingOk), await State(page, "T Offset"));
            Assert.Equal(-0.12m, Register(345));
        }

        /// <summary>
        /// CallerFilePath gives this source file's path at compile time, so the image is found
        /// beside the source, not in the build output.
        /// </summary>
        private static string Here([CallerFilePath] string path = "") => Path.GetDirectoryName(path);
    }
}
