/*
 * Exercises a KMP logger reader against a simulated MC603 port loaded from a JSON meter file,
 * writing, reading and decoding registers. Each test gets its readers from Reader(), and they all
 * share the test's one port, so a value written by one call is seen by the next read, and a fault
 * set on the port affects later replies. Writes pass Password, computed from the serial number.
 * The last test decodes KmpRegister values without using the port.
 */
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
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets a fresh port, and a
        /// Fault set in one test does not carry into another.
        /// </summary>
        private readonly SimulatedMeterPort _port = new SimulatedMeterPort(Path.Combine(AppContext.BaseDirectory, "meters", "MC603.json"));

        private LoggerReadout Reader() =>
            new LoggerReadout(SimulatedMeterPort.SimulatedPortName, 1200, 3, 3000, _port);

        private static ushort Password => new CyclicRedundancyCheck().CalculateChecksum(SerialNo);

        [Fact]
        public void WritesRegisterAndReadsItBack()
        {
            var reader = Reader();
            // The four value bytes read big-endian as 0x000186A0, which is 100000 with no
            // decimals, the value expected back below.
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

            // Date register 1003 and clock register 1002 come back in the order asked for, so the
            // list compares element by element with the values passed to SetClock.
            Assert.True(reader.GetRegister(new List<ushort> { 1003, 1002 }, out var clock, out error, out _), error);
            Assert.Equal(new[] { 250601m, 93005m }, clock.ConvertAll(r => r.ConvertToDecimal()));
        }

        [Fact]
        public void ValueThatNeedsStuffingRoundTrips()
        {
            var reader = Reader();
            decimal value = 0x0D1B4006; // every byte is a reserved one: 0D 1B 40 06

            Assert.True(reader.UpdateRegister(Password, 1010, value, out string error, out _), error);

            // Both the raw bytes and the decimal are checked, so any change to the bytes on the
            // way to the meter and back fails the test.
            Assert.True(reader.GetRegister(1010, out KmpRegister read, out error, out _), error);
            Assert.Equal(new byte[] { 0x0D, 0x1B, 0x40, 0x06 }, read.RegisterValue);
            Assert.Equal(value, read.ConvertToDecimal());
        }

        [Fact]
        public void ReplyWithBadCrcFails()
        {
            // With this fault set, the reader must return false, leave the register list empty and
            // report the checksum failure in its error text.
            _port.Fault = ReplyFault.BadCrc;

            Assert.False(Reader().GetRegister(new List<ushort> { 60 }, out var registers, out string error, out _));

            Assert.Empty(registers);
            Assert.Contains("failed because: Checksum", error);
        }

        /// <summary>The date and clock registers read decode the same each time, as the MC603 set-up page shows them.</summary>
        [Fact]
        public void DateAndClockRegistersDecodeTheSameEachTime()
        {
            Assert.True(Reader().GetRegister(new List<ushort> { 1003, 1002 }, out var registers, out string error, out _), error);

            // The expected date comes from the meter file; decoding each register twice checks
            // that ConvertToDateTime gives the same result on repeated calls.
            Assert.Equal(new DateTime(2024, 3, 15), registers[0].ConvertToDateTime());
            foreach (var register in registers)
                Assert.Equal(register.ConvertToDateTime(), register.ConvertToDateTime());
        }

        /// <summary>A yyyyMMdd date, a yyMMdd date set as text, and a little-endian value decode as written.</summary>
        [Fact]
        public void DatesAndLittleEndianValuesDecodeAsWritten()
        {
            var dato2 = new KmpRegister(0, (byte)RegisterUnit.dato2, 4, 0, new List<byte> { 0x01, 0x34, 0xD7, 0xBB });
            // The register is created with three value bytes and no initial bytes;
            // SetDateTimeValue then fills it from the text.
            var dato1 = new KmpRegister(0, (byte)RegisterUnit.dato1, 3, 0);
            dato1.SetDateTimeValue("24/03/15");

            Assert.Equal(new DateTime(2024, 3, 15), dato2.ConvertToDato2());
            Assert.Equal(new DateTime(2024, 3, 15), dato1.ConvertToDateTime());
            // The final false argument selects little-endian order, so 34 12 reads as 0x1234,
            // which is 4660.
            Assert.Equal(4660m, new KmpRegister(0, (byte)RegisterUnit.m3, 2, 0, new List<byte> { 0x34, 0x12 }, false).ConvertToDecimal());
        }
    }
}
