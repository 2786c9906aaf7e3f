/*
 * Tests that drive connecting the signed-in app to the simulated meter, and choosing and pairing
 * an optical eye on the Communication page. The environment variables set the simulated Bluetooth
 * devices in range, whether the USB eye is unplugged, and which meter file the port simulates.
 * Preferences hold automatic selection and the chosen port. Forget clears the variables, the
 * sign-in and the picker's port before and after each test, and DetailPages.Connect presses a
 * tab's connect button. Alerts are recorded for comparison, and dialog answers are queued in
 * Host.Dialogs.Answers before the step that asks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Keystone.Ports;
using MeterSimulator;
using PeldaVex.Common;
using PeldaVex.Host;
using PeldaVex.Interfaces;
using PeldaVex.Tests.AppStart;
using PeldaVex.Views;
using Unity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using Preferences = Xamarin.Essentials.Preferences;
using Res = Metertool.Localization.Resources;

namespace PeldaVex.Tests.Jobs
{
    /// <summary>
    /// Choosing the optical eye on the Communication page and connecting to the simulated meter
    /// with the round button of the LogView and Configuration tabs, from a signed-in start. Each
    /// test starts with no eye chosen or paired and automatic selection as stored.
    /// </summary>
    [Collection("Forms")]
    public class ConnectJobsTests : IDisposable
    {
        /// <summary>
        /// The simulated eye's name, as listed through DevicesSetting, shown in the device list and
        /// stored as SelectedComport.
        /// </summary>
        private const string Eye = "K01-Blue 21:C1";
        /// <summary>
        /// Records the alerts of each test, which several tests compare exactly.
        /// </summary>
        private readonly AlertsShown alerts = new AlertsShown();

        public ConnectJobsTests()
        {
            // Forgetting also before the test undoes anything a failed earlier test left set.
            Forget();
        }

        public void Dispose()
        {
            alerts.Dispose();
            Forget();
        }

        /// <summary>As a new process: no eye in range, the USB eye plugged in, the MC603 file, no port kept in the picker.</summary>
        private static void Forget()
        {
            SignedIn.Forget();
            DetailPages.ForgetPort();
            // With no DevicesSetting, no Bluetooth device is in range.
            Environment.SetEnvironmentVariable(BluetoothService.DevicesSetting, null);
            Environment.SetEnvironmentVariable(HostApp.UsbUnpluggedSetting, null);
            Environment.SetEnvironmentVariable(SimulatedMeterPort.MeterFileSetting, null);
        }

        [Fact]
        public async Task CommunicationPageScansPairsAfterYesAndStoresTheEye()
        {
            // Three devices are in range, but only two of them are listed after the scan.
            Environment.SetEnvironmentVariable(BluetoothService.DevicesSetting, $"{Eye}, Headset, Test eye 2");
            var (_, main) = await SignedIn.Start();
            var page = await OpenCommunication(main);

            // Opening the page turned its switch off, which the picker's static flag and the
            // stored preference both reflect.
            Assert.False(ComportPicker.AutoFindPort);
            Assert.False(Preferences.Get("Comport_AutomaticSelection", true));

            await Scan(page);
            await ShownPages.Until(() => Devices(page).Count == 2);
            Assert.Equal(new[] { Eye, "Test eye 2" }, await Device.InvokeOnMainThreadAsync(() => Devices(page)));

            // Yes is queued before the selection because choosing a device asks whether to pair
            // with it.
            Host.Dialogs.Answers.Enqueue(Res.Yes);
            await Device.InvokeOnMainThreadAsync(() => DeviceList(page).SelectedItem = Eye);

            // Storing the eye happens after the pairing question is answered, so the preference is
            // polled.
            await ShownPages.Until(() => Preferences.Get("SelectedComport", "") == Eye, () => "The eye was not stored.");
            Assert.Contains(("Bluetooth", "Do you want to pair with: " + Eye), alerts.All);
            Assert.Equal(Eye, ComportPicker.CurrentPort);
            Assert.Contains(await Device.InvokeOnMainThreadAsync(() => ShownPages.Descendants(page).OfType<Label>().Select(l => l.Text).ToList()), text => text == Eye);
        }

        [Fact]
        public async Task AnsweringNoPairsNothing()
        {
            // Only the eye is in range, so the list settles at one device.
            Environment.SetEnvironmentVariable(BluetoothService.DevicesSetting, Eye);
            var (_, main) = await SignedIn.Start();
            var page = await OpenCommunication(main);
            await Scan(page);
            await ShownPages.Until(() => Devices(page).Count == 1);

            Host.Dialogs.Answers.Enqueue(Res.No);
            await Device.InvokeOnMainThreadAsync(() => DeviceList(page).SelectedItem = Eye);

            // Waits for the single pairing question. After No, no port is stored and the eye's
            // name is not shown.
            await ShownPages.Until(() => alerts.All.Length == 1);
            Assert.Equal("", Preferences.Get("SelectedComport", ""));
            Assert.DoesNotContain(await Device.InvokeOnMainThreadAsync(() => ShownPages.Descendants(page).OfType<Label>().Select(l => l.Text).ToList()), text => text == Eye);
        }

        /// <summary>Automatic selection (the default) finds the USB eye.</summary>
        [Fact]
        public async Task LogViewConnectShowsTheMeterScreenOfTheMc603()
        {
            var (_, main) = await SignedIn.Start();
            // The UI thread is captured first, so the navigation push can be checked to run on it.
            Thread uiThread = await Device.InvokeOnMainThreadAsync(() => Thread.CurrentThread);
            Thread pushedOn = null;
            ((NavigationPage)main.Detail).Pushed += (sender, e) => pushedOn = Thread.CurrentThread;

            await DetailPages.Connect(main, 0);

            var tasks = await DetailPages.OnTop<PeldaVex.LogView.Mobile.TasksView>(main);
            Assert.Same(uiThread, pushedOn);
            await ShownPages.Until(() => ((PeldaVex.LogView.TasksViewModel)tasks.BindingContext).IsLoaded);
            // The screen title follows the view model's DisplayName once the loggers are loaded.
            Assert.Equal(((PeldaVex.LogView.TasksViewModel)tasks.BindingContext).DisplayName, tasks.Title);
            // The card shows the name, software, checksum and serial read from the default meter
            // file.
            Assert.Subset(new HashSet<string>(await ShownPages.Texts(tasks)),
                new HashSet<string> { "MULTICAL® 603", $"{Res.SoftwareAbbreviation}: 02050205 (B5)", $"{Res.CRC}: 28398", "71234567" });
        }

        /// <summary>Automatic selection off: the eye chosen (and paired) is used, the USB eye is unplugged.</summary>
        [Fact]
        public async Task ConfigurationConnectOverTheChosenEyeShowsTheKwmMeter()
        {
            Environment.SetEnvironmentVariable(BluetoothService.DevicesSetting, Eye);
            // The port simulates a meter of another type, so the card texts below come from this
            // file.
            Environment.SetEnvironmentVariable(SimulatedMeterPort.MeterFileSetting, Path.Combine(AppContext.BaseDirectory, "meters", "KWM2200.json"));
            // Automatic selection off with the eye stored as the chosen port.
            Preferences.Set("Comport_AutomaticSelection", false);
            Preferences.Set("SelectedComport", Eye);
            var (_, main) = await SignedIn.Start();
            // Bonding is done directly through the service, so no pairing question is shown.
            await HostApp.Container.Resolve<IBluetoothService>().BondAsync(Eye);
            // Unplugging the USB eye leaves only the chosen Bluetooth eye able to reach the meter.
            UsbEye().Attached = false;

            await DetailPages.Connect(main, 1);

            var configuration = await DetailPages.OnTop<PeldaVex.ConfigView.Mobile.ConfigurationView>(main);
            var shown = new HashSet<string> { "flowIQ® 2200 (KWM2200)", "66012345", $"{Res.SoftwareAbbreviation}: 01020304 (C4)", $"{Res.CRC}: 43981" };
            await ShownPages.Until(() => shown.IsSubsetOf(Pages.VisibleTexts(configuration)), () => "The meter card is not shown.");
            // Every tab of the meter is read: each tab's state label (the second of its head) says ReadOk.
            var model = (PeldaVex.ConfigView.ConfigurationViewModel)configuration.BindingContext;
            // The first read runs on its own after the page opens; the tabs are checked only once
            // it is over.
            await ShownPages.Until(() => model.CanReadData && !model.IsReading, () => "The first read did not end.");
            var states = await Device.InvokeOnMainThreadAsync(() => configuration.FindByName<StackLayout>("Tabs").Children.Cast<StackLayout>()
                .Select(t => ((Label)((StackLayout)t.Children[0]).Children[1]).Text).ToList());
            Assert.Equal(model.Items.Select(_ => nameof(PeldaVex.ConfigView.RegisterState.ReadOk)), states);
            // The meter's configuration page has eight tabs, and no alert was shown during the
            // read.
            Assert.Equal(8, states.Count);
            Assert.Empty(alerts.All);
        }

        /// <summary>The USB eye unplugged by the host's setting.</summary>
        [Fact]
        public async Task WithoutAChosenPortAndAutomaticSelectionOffConnectSaysPortNotConfigured()
        {
            // No chosen port, automatic selection off and no USB eye: connect has no port to use.
            Preferences.Set("Comport_AutomaticSelection", false);
            Environment.SetEnvironmentVariable(HostApp.UsbUnpluggedSetting, "1");
            var (_, main) = await SignedIn.Start();

            await DetailPages.Connect(main, 0);

            await ShownPages.Until(() => alerts.All.Length > 0);
            Assert.Equal(new[] { (Res.PortNotConfigured, Res.PleaseGoToSettingsAndConfigureYourSerialport) }, alerts.All);
        }

        [Fact]
        public async Task WithNoMeterAnsweringConnectSaysConnectionFailed()
        {
            var (_, main) = await SignedIn.Start();
            // The USB eye stays found, but the meter never answers.
            UsbEye().Fault = ReplyFault.Silent;

            await DetailPages.Connect(main, 0);

            // Connect waits 4 s for the meter's answer and asks once more.
            for (int i = 0; i < 150 && alerts.All.Length == 0; i++)
                await Task.Delay(100);
            // The loop above polls at most 150 × 100 ms = 15 s, which covers the two 4 s waits
            // with room to spare.
            Assert.Equal(new[] { (Res.ConnectionFailed, Res.PleaseVerifyThatYouOpticalEyeIsWorking) }, alerts.All);
        }

        /// <summary>meters/UnknownMeter.json (test data): a meter whose type no meter class lists.</summary>
        [Fact]
        public async Task AMeterOfATypeNoMeterClassListsSaysMeterTypeUnknown()
        {
            // The meter answers with a type that none of the meter classes lists.
            Environment.SetEnvironmentVariable(SimulatedMeterPort.MeterFileSetting, Path.Combine(AppContext.BaseDirectory, "meters", "UnknownMeter.json"));
            var (_, main) = await SignedIn.Start();

            await DetailPages.Connect(main, 0);

            await ShownPages.Until(() => alerts.All.Length > 0);
            Assert.Equal(new[] { (Res.MeterTypeUnknown, Res.WeDoNotSupportTheConnectedMeterType) }, alerts.All);
            // Connect leaves the device view on top rather than opening a meter screen.
            await DetailPages.OnTop<DeviceView>(main);
        }

        /// <summary>
        /// The rule behind "Meter type unknown": connect takes the one meter class of the tab that
        /// lists the meter's type. Each meter class of a tab is among those the app resolves, and
        /// no meter type is listed by two of them.
        /// </summary>
        [Fact]
        public async Task EachMeterTypeMapsToExactlyOneMeterClassOfEachTab()
        {
            await SignedIn.Start();
            // The container resolves all meter classes of each tab.
            var container = HostApp.Container.Resolve<PeldaVex.Modules.IContainer>();

            OneClassPerType(container.GetAll<PeldaVex.LogView.ILogViewMeter>());
            OneClassPerType(container.GetAll<PeldaVex.ConfigView.IConfigViewMeter>());
        }

        private static void OneClassPerType<T>(IEnumerable<T> resolved) where T : IDevice
        {
            // Every non-abstract type in the interface's assembly that implements T must be
            // resolved. The sorted names are compared, so order does not matter but a duplicate or
            // a missing class fails.
            var meters = resolved.ToList();
            var meterClasses = typeof(T).Assembly.GetTypes().Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract);
            Assert.Equal(meterClasses.Select(t => t.FullName).OrderBy(n => n), meters.Select(m => m.GetType().FullName).OrderBy(n => n));
            // Each type listed by any class must be listed by exactly one. If two classes both
            // listed a type, Single would fail for that type.
            foreach (var type in meters.SelectMany(m => m.SupportedMeterTypes).Distinct())
                Assert.Single(meters, m => m.SupportedMeterTypes.Contains(type));
        }

        /// <summary>
        /// The "Usb" registration is the simulated USB eye, whose Attached and Fault the tests
        /// change.
        /// </summary>
        private static SimulatedMeterPort UsbEye() => (SimulatedMeterPort)HostApp.Container.Resolve<INativeSerial>("Usb");

        /// <summary>Opens the menu's Communication page, turns automatic selection off.</summary>
        private static async Task<OpticalEyePortView> OpenCommunication(MainView main)
        {
            await DrawerMenu.Choose(main, Res.Communication);
            var page = await DetailPages.OnTop<OpticalEyePortView>(main);
            // The page's single switch is automatic selection; turning it off stores false and
            // enables the scan.
            await Device.InvokeOnMainThreadAsync(() => ShownPages.Descendants(page).OfType<Switch>().Single().IsToggled = false);
            return page;
        }

        /// <summary>Taps the scan button of the title bar, which automatic selection disables.</summary>
        private static Task Scan(Page page) => Device.InvokeOnMainThreadAsync(() =>
        {
            // The title bar holds a single button, which must be enabled for the click to scan.
            var scan = ShownPages.Descendants(NavigationPage.GetTitleView(page)).OfType<Forms9Patch.Button>().Single();
            Assert.True(scan.IsEnabled);
            ((IButtonController)scan).SendClicked();
        });

        private static CollectionView DeviceList(Page page) => ShownPages.Descendants(page).OfType<CollectionView>().Single();

        /// <summary>
        /// The device list's items are the names of the devices found.
        /// </summary>
        private static List<string> Devices(Page page) => DeviceList(page).ItemsSource.Cast<string>().ToList();
    }
}
