using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using MeterSimulator;
using Metertool.Localization;
using PeldaVex.Common;
using PeldaVex.ConfigView;
using PeldaVex.Tests.LogViewLayer;
using Xunit;

namespace PeldaVex.Tests.ConfigViewLayer
{
    /// <summary>
    /// The port the connect step picks is static, so these tests run apart from the others.
    /// </summary>
    [CollectionDefinition("ConfigView", DisableParallelization = true)]
    public class ConfigViewCollection
    {
    }

    /// <summary>
    /// Reading and writing the configuration of the simulated MULTICAL 603 through the screen's
    /// view model, its tabs and ConfigurationCommunication, as the Configuration tab joins them.
    /// </summary>
    [Collection("ConfigView")]
    public class ConfigurationTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly SimulatedMeterPort _port = new SimulatedMeterPort(Path.Combine(AppContext.BaseDirectory, "meters", "MC603.json"));
        private readonly RecordingDialogs _dialogs = new RecordingDialogs();
        private ConfigurationCommunication _communication;

        public void Dispose()
        {
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        private decimal Meter(ushort register) => _port.Meter.Registers[register].ToNumber();

        /// <summary>
        /// The connect step picks the port; the screen is built on the meter model of its type.
        /// </summary>
        private async Task<ConfigurationViewModel> Screen()
        {
            var picker = new ComportPicker(new List<Keystone.Ports.INativeSerial> { _port }, null, _dialogs);
            await picker.SelectCandidateComport("", "");
            _communication = new ConfigurationCommunication(picker);
            _communication.InitPort();
            var log = new ActivityLog(new RecordingEvents());
            log.SetupLog(new PeldaVex.Common.ConfigView());
            log.ChangePath(_folder);
            var screen = new ConfigurationViewModel(new PeldaVex.ConfigView.MC603.MC603(_communication), _communication, log, _dialogs, new RecordingEvents());
            await Run(screen, () => ((IActivate)screen).ActivateAsync());
            return screen;
        }

        /// <summary>
        /// Read and write run on a worker; they are over when IsReading falls and the port is let go.
        /// </summary>
        private async Task Run(ConfigurationViewModel screen, Action start)
        {
            var started = false;
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            PropertyChangedEventHandler changed = (s, e) =>
            {
                if (e.PropertyName != nameof(screen.IsReading)) return;
                if (screen.IsReading) started = true;
                else if (started) done.TrySetResult(true);
            };
            screen.PropertyChanged += changed;
            start();
            Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(60000)));
            screen.PropertyChanged -= changed;
            while (_communication.StayOpen) await Task.Delay(10);
        }

        private static T Tab<T>(ConfigurationViewModel screen, string name = null) where T : RegisterViewModel =>
            screen.Items.OfType<T>().First(x => name == null || x.Name == name);

        private static List<decimal> Values(StandardTabViewModel tab) => tab.RegisterItems.Select(x => x.Value).ToList();

        [Fact]
        public async Task ReadsEveryTab()
        {
            var screen = await Screen();

            Assert.All(screen.Items, x => Assert.Equal(RegisterState.ReadOk, x.RegisterState));
            Assert.Equal(10, screen.Items.Count);
            Assert.Equal(new DateTime(2024, 3, 15, 14, 25, 30), Tab<DateAndTimeViewModel>(screen).MeterTime);
            Assert.Equal(new[] { 12345678m }, Values(Tab<StandardTabViewModel>(screen, Resources.CustomerNo)));
            Assert.Equal(new[] { 12m, 0m, 0m }, Values(Tab<StandardTabViewModel>(screen, Resources.BusAddresses)));
            Assert.Equal(new[] { 601m, 1m, 0m, 0m }, Values(Tab<StandardTabViewModel>(screen, "Target dates")));
            Assert.Equal("(3) kWh", Tab<MeasuringUnitViewModel>(screen, "Measuring unit").RegisterItems.Single().SelectedItem);
            Assert.Equal(0.15m, Tab<TOffsetViewModel>(screen).TOffset);
            Assert.True(screen.CanWriteData);
            Assert.Empty(_dialogs.Messages);
        }

        [Fact]
        public async Task WritesChangedTabsInTheSetupLoopAndReadsThemBack()
        {
            var screen = await Screen();
            Tab<DateAndTimeViewModel>(screen).MeterTime = new DateTime(2025, 6, 1, 9, 30, 5);
            Tab<StandardTabViewModel>(screen, Resources.CustomerNo).RegisterItems[0].Value = 1234567890;
            Tab<StandardTabViewModel>(screen, Resources.BusAddresses).RegisterItems[0].Value = 25;

            await Run(screen, screen.WriteData);

            Assert.Equal(new[] { RegisterState.ProgrammingOk }, screen.Items.Where(x => x.RegisterState != RegisterState.NotInitialized).Select(x => x.RegisterState).Distinct());
            Assert.Equal(4m, Meter(SimulatedMeter.SetupLoopRegister));
            Assert.Equal((250601m, 93005m), (Meter(1003), Meter(1002)));
            Assert.Equal((12m, 34567890m, 25m), (Meter(112), Meter(1010), Meter(0xB6)));

            await Run(screen, screen.ReadData);

            Assert.Equal(new DateTime(2025, 6, 1, 9, 30, 5), Tab<DateAndTimeViewModel>(screen).MeterTime);
            Assert.Equal(new[] { 1234567890m }, Values(Tab<StandardTabViewModel>(screen, Resources.CustomerNo)));
            Assert.Equal(new[] { 25m, 0m, 0m }, Values(Tab<StandardTabViewModel>(screen, Resources.BusAddresses)));
            Assert.Empty(_dialogs.Messages);
        }

        [Fact]
        public async Task PrimaryAddressOutOfRangeIsNotWritten()
        {
            var screen = await Screen();
            var addresses = Tab<StandardTabViewModel>(screen, Resources.BusAddresses);
            addresses.RegisterItems[0].Value = 300;
            Assert.Equal(RegisterState.ValidationError, addresses.RegisterState);

            await Run(screen, screen.WriteData);

            Assert.Equal(RegisterState.NotInitialized, addresses.RegisterState);
            Assert.Equal(12m, Meter(0xB6));
            Assert.Equal(0m, Meter(SimulatedMeter.SetupLoopRegister));
        }

        [Fact]
        public async Task RefusedSetupLoopLeavesTheTabsUnwritten()
        {
            var screen = await Screen();
            _port.Meter.Registers[290] = MeterRegister.FromNumber(290, 51, 1, 0, 0);
            var customer = Tab<StandardTabViewModel>(screen, Resources.CustomerNo);
            customer.RegisterItems[0].Value = 42;

            await Run(screen, screen.WriteData);

            Assert.Equal(RegisterState.EnterSetupLoopFailed, customer.RegisterState);
            Assert.Equal(12345678m, Meter(1010));
            Assert.Contains((Resources.Error, Resources.ItIsNotPossibleToEnterTheSetupLoop), _dialogs.Messages);
            Assert.False(screen.CanWriteData);
        }

        [Fact]
        public async Task TotalResetPutsTheMeterBackToItsFactoryValues()
        {
            var screen = await Screen();
            _port.Meter.Registers[1004] = MeterRegister.FromNumber(1004, 46, 4, 0, 1);
            var reset = Tab<MeasuringUnitViewModel>(screen, "Reset").RegisterItems.Single();
            reset.SelectedItem = "Total reset";

            await Run(screen, screen.WriteData);

            Assert.Equal(RegisterState.ProgrammingOk, Tab<MeasuringUnitViewModel>(screen, "Reset").RegisterState);
            Assert.Equal(8760m, Meter(1004));
        }

        /// <summary>
        /// The MULTICAL 601 keeps its target date in EEPROM. The write password is the checksum of
        /// the serial number, and stays 0 until UpdatePassword has read it.
        /// </summary>
        [Fact]
        public async Task EepromTargetDateIsWrittenOnlyWithThePassword()
        {
            await Screen();
            var tab = new PeldaVex.ConfigView.MC601.MC601(_communication).Registers.OfType<TargetDatesTab>().Single();
            tab.ConfigurationCommunication = _communication;

            Assert.False(tab.SetValue(new List<decimal> { 1231 }, out _, out _));
            Assert.True(_communication.UpdatePassword(63, out var error, out _), error);
            Assert.True(tab.SetValue(new List<decimal> { 1231 }, out error, out _), error);

            Assert.True(tab.GetValue(out var read, out error, out _), error);
            Assert.Equal(new List<decimal> { 1231 }, read);
        }
    }
}
