using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Keystone.Ports;
using MeterSimulator;
using Metertool.Localization;
using PeldaVex.Common;
using Xunit;

namespace PeldaVex.Tests.CommonLayer
{
    /// <summary>
    /// The port picked among the serial implementations, then serial number, software revision
    /// and checksum read through MeterCommunication from the simulated flowIQ 2200.
    /// </summary>
    [Collection("Forms")]
    public class ComportPickerTests
    {
        private static ComportPicker Picker(params INativeSerial[] ports) => new ComportPicker(new List<INativeSerial>(ports), null, null);

        private static SimulatedMeterPort Meter() => new SimulatedMeterPort(Path.Combine(AppContext.BaseDirectory, "meters", "KWM2200.json"));

        /// <summary>
        /// A meter model whose version and checksum come from registers 346 and 154.
        /// </summary>
        private class SingleRegisterMeter : MeterWithSingleRegisterVersion
        {
            public SingleRegisterMeter(MeterCommunication communication) : base(communication)
            {
            }
        }

        [Fact]
        public async Task ReadsSerialSoftwareAndCrcOverThePickedPort()
        {
            AppStart.SignedIn.ForgetPort();
            var picker = Picker(new NullNativeSerial(), Meter());
            Assert.Equal(new[] { SimulatedMeterPort.SimulatedPortName }, picker.GetAvailableComportNames());
            ComportPicker.CurrentPort = SimulatedMeterPort.SimulatedPortName;
            var (port, serial) = await picker.SelectComports(ComportPicker.CurrentPort, ComportPicker.PreferedPort);
            Assert.Equal(SimulatedMeterPort.SimulatedPortName, port);
            Assert.IsType<SimulatedMeterPort>(serial);

            var communication = new MeterCommunication(picker);
            Assert.True(communication.UpdateSerialNo(63));
            Assert.Equal("66012345", communication.SerialNo);
            Assert.True(communication.ValidateSerialNo(63));

            var meter = new SingleRegisterMeter(communication);
            Assert.Equal((true, $"{Resources.SoftwareAbbreviation}: 01020304 (C4)"), meter.GetSoftwareRevision());
            Assert.Equal(1020304u, meter.FirmwareVersion);
            Assert.Equal((true, $"{Resources.CRC}: 43981"), meter.GetCrc());
        }

        [Fact]
        public async Task WithoutPortsNothingIsPickedAndNothingRead()
        {
            AppStart.SignedIn.ForgetPort();
            var picker = Picker(new NullNativeSerial());
            ComportPicker.CurrentPort = "";

            Assert.Equal((Resources.NoPortsAvailable, null), await picker.SelectComports(ComportPicker.CurrentPort, ComportPicker.PreferedPort));
            Assert.False(new MeterCommunication(picker).UpdateSerialNo(63));
        }
    }
}
