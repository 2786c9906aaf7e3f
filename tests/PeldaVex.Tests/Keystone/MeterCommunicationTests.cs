using System;
using System.Collections.Generic;
using System.IO;
using Keystone.Meters;
using Keystone.Protocol.Dll;
using Keystone.Utilities.Registers;
using MeterSimulator;
using Xunit;

namespace PeldaVex.Tests.KeystoneLayer
{
    /// <summary>
    /// The KMP jobs through Keystone's LoggerReadout, created as PeldaVex.Common MeterCommunication creates it,
    /// against the simulated MC603.
    /// </summary>
    public class MeterCommunicationTests
    {
        private const uint SerialNo = 71234567;
        private readonly SimulatedMeterPort _port = new SimulatedMeterPort(Path.Combine(AppContext.BaseDirectory, "meters", "MC603.json"));

        /// <summary>
        /// A new readout per test over the same port, so a fault set on _port applies to it.
        /// </summary>
        private LoggerReadout Reader() =>
            new LoggerReadout(SimulatedMeterPort.SimulatedPortName, 1200, 3, 3000, _port);

        /// <summary>
        /// Writes need the password, derived as the CRC of the serial number.
        /// </summary>
        private static ushort Password => new CyclicRedundancyCheck().CalculateChecksum(SerialNo);

        [Fact]
        public void WritesRegisterAndReadsItBack()
        {
            var reader = Reader();
            // Bytes 00 01 86 A0 are 0x000186A0, which is 100000.
            var written = new KmpRegister(1004, (byte)RegisterUnit.h, 4, 0, new List<byte> { 0, 1, 0x86, 0xA0 });

            Assert.True(reader.PutRegister(Password, written, out string error, out _), error);

            Assert.True(reader.GetRegister(1004, out KmpRegister read, out error, out _), error);
            Assert.Equal(100000m, read.ConvertToDecimal());
        }

        [Fact]
        public void SetsClock()
        {
            var reader = Reader();

            Assert.True(reader.SetClock(250601, 93005, out string error, out _), error);

            // Registers are asked for in this order, and the reply keeps it, matching the expected
            // list.
            Assert.True(reader.GetRegister(new List<ushort> { 1003, 1002 }, out var clock, out error, out _), error);
            Assert.Equal(new[] { 250601m, 93005m }, clock.ConvertAll(r => r.ConvertToDecimal()));
        }

        [Fact]
        public void ValueThatNeedsStuffingRoundTrips()
        {
            var reader = Reader();
            decimal value = 0x0D1B4006; // every byte is a reserved one: 0D 1B 40 06

            Assert.True(reader.UpdateRegister(Password, 1010, value, out string error, out _), error);

            Assert.True(reader.GetRegister(1010, out KmpRegister read, out error, out _), error);
            // Checking the raw bytes shows each reserved byte was escaped on the way out and
            // restored on the way in (0x0D1B4006 is 219889670).
            Assert.Equal(new byte[] { 0x0D, 0x1B, 0x40, 0x06 }, read.RegisterValue);
            Assert.Equal(value, read.ConvertToDecimal());
        }

        [Fact]
        public void ReplyWithBadCrcFails()
        {
            _port.Fault = ReplyFault.BadCrc;

            Assert.False(Reader().GetRegister(new List<ushort> { 60 }, out var registers, out string error, out _));

            // On a checksum failure no register is returned, not even a partial list.
            Assert.Empty(registers);
            Assert.Contains("failed because: Checksum", error);
        }
    }
}
