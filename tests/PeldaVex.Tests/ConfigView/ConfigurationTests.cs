using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using MeterSimulator;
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

        /// <summary>The measuring unit (271) or flow sensor position (270) holds a value its tab does not offer: the read still ends without an error.</summary>
        [Theory]
        [InlineData((ushort)271)]
        [InlineData((ushort)270)]
        public async Task AValueItsTabDoesNotOfferIsReadWithoutAnError(ushort register)
        {
            _port.Meter.Registers[register] = MeterRegister.FromNumber(register, 51, 1, 0, 5);

            var screen = await Screen();

            Assert.Empty(_dialogs.Messages);
            Assert.All(screen.Items, tab => Assert.Equal(RegisterState.ReadOk, tab.RegisterState));
        }

        /// <summary>The clock command (MULTICAL 601, 602, 801 and others) left unanswered: the clock is not reported set.</summary>
        [Fact]
        public async Task AClockCommandTheMeterLeavesUnansweredIsNotReportedSet()
        {
            await Screen();
            _port.Fault = ReplyFault.Silent;

            Assert.False(_communication.SetClock(63, new DateTime(2025, 6, 1, 9, 30, 5), DateAndTimeTab.SetClockType.Command09, out var error, out _));
            Assert.NotEmpty(error);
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
