// Stand-in for a KMP meter's configuration side: EEPROM, the write password, the setup loop, reset and production init.
using System;
using System.Collections.Generic;

namespace MeterSimulator
{
    public partial class MeterData
    {
        /// <summary>
        /// EEPROM contents; bytes that no block gives read as erased (0xFF).
        /// </summary>
        public List<MemoryBlock> Eeprom { get; set; } = new List<MemoryBlock>();
    }

    /// <summary>
    /// PutRegister, WriteEeprom and Reset carry a password: the CRC of the serial number (register
    /// 1001, four bytes big-endian). With another password the meter stays silent. Register 1032
    /// is the setup loop: 2, 3 or 4 enters it when register 288 and 290 are 1 and 291 is above 0
    /// (otherwise the write is answered and 1032 keeps its value), with register 282 counting the
    /// seconds left; another value leaves it. Register 348 (TimeRegister) follows every write of 1002
    /// and 1003.
    /// </summary>
    public partial class SimulatedMeter
    {
        public const ushort SetupLoopRegister = 1032;
        public const ushort SetupTimeLeftRegister = 282;
        public const int SetupLoopSeconds = 900;

        private readonly Dictionary<ushort, byte> _eeprom = new Dictionary<ushort, byte>();

        private ushort Password => KmpWire.Crc(MeterRegister.ToBytes((ulong)Registers[SerialNoRegister].ToNumber(), 4));

        private void AddConfigurationCommands()
        {
            LoadEeprom();
            var putRegister = Commands[0x11];
            var setClock = Commands[0x09];
            Commands[0x03] = apl => WithPassword(apl, WriteEeprom);
            Commands[0x04] = ReadEeprom;
            Commands[0x07] = apl => WithPassword(apl, Reset);
            Commands[0x08] = ProductionInit;
            Commands[0x09] = apl => AndClock(setClock(apl));
            Commands[0x11] = apl => WithPassword(apl, request => AndClock(SetupLoop(request, putRegister)));
        }

        private bool InSetupLoop => IsSetupState(Value(SetupLoopRegister));

        private static bool IsSetupState(decimal state) => state == 2 || state == 3 || state == 4;

        private decimal Value(ushort id) => Registers.TryGetValue(id, out var r) ? r.ToNumber() : 0;

        private List<byte> WithPassword(List<byte> apl, Func<List<byte>, List<byte>> command) =>
            apl.Count >= 3 && ((apl[1] << 8) | apl[2]) == Password ? command(apl) : null;

        /// <summary>
        /// A write of 1032 that enters the loop is undone when the meter does not allow it.
        /// </summary>
        private List<byte> SetupLoop(List<byte> apl, Func<List<byte>, List<byte>> putRegister)
        {
            decimal before = Value(SetupLoopRegister);
            Registers.TryGetValue(SetupLoopRegister, out var previous);
            var reply = putRegister(apl);
            if (previous == null || Value(SetupLoopRegister) == before)
                return reply;
            bool possible = Value(288) == 1 && Value(290) == 1 && Value(291) > 0;
            if (InSetupLoop && !possible)
                Registers[SetupLoopRegister] = previous;
            else
                SetNumber(SetupTimeLeftRegister, InSetupLoop ? SetupLoopSeconds : 0);
            return reply;
        }

        private List<byte> AndClock(List<byte> reply)
        {
            if (!Registers.TryGetValue(TimeRegister, out var clock))
                return reply;
            long date = (long)Value(DateRegister), time = (long)Value(ClockRegister);
            var packed = new List<byte> { (byte)(date / 10000), (byte)(date / 100 % 100), (byte)(date % 100), (byte)(time / 10000), (byte)(time / 100 % 100), (byte)(time % 100) };
            while (packed.Count < clock.Length)
                packed.Insert(0, 0);
            Registers[TimeRegister] = new MeterRegister(TimeRegister, clock.Unit, 0, packed);
            return reply;
        }

        /// <summary>
        /// Request: 04 address(2) count; reply: 04 and the bytes.
        /// </summary>
        private List<byte> ReadEeprom(List<byte> apl)
        {
            if (apl.Count < 4)
                return null;
            ushort address = (ushort)((apl[1] << 8) | apl[2]);
            var reply = new List<byte> { 0x04 };
            for (int i = 0; i < apl[3]; i++)
                reply.Add(_eeprom.TryGetValue((ushort)(address + i), out var b) ? b : (byte)0xFF);
            return reply;
        }

        /// <summary>
        /// Request: 03 password(2) address(2) count bytes; reply: 03.
        /// </summary>
        private List<byte> WriteEeprom(List<byte> apl)
        {
            if (apl.Count < 6 || apl.Count < 6 + apl[5])
                return null;
            ushort address = (ushort)((apl[3] << 8) | apl[4]);
            for (int i = 0; i < apl[5]; i++)
                _eeprom[(ushort)(address + i)] = apl[6 + i];
            return new List<byte> { 0x03 };
        }

        /// <summary>
        /// Request: 07 password(2). The meter restarts, which ends the setup loop.
        /// </summary>
        private List<byte> Reset(List<byte> apl)
        {
            if (InSetupLoop)
            {
                SetNumber(SetupLoopRegister, 1);
                SetNumber(SetupTimeLeftRegister, 0);
            }
            return new List<byte> { 0x07 };
        }

        /// <summary>
        /// Request: 08, no password. Registers and EEPROM go back to the meter file's values.
        /// </summary>
        private List<byte> ProductionInit(List<byte> apl)
        {
            foreach (var r in Data.Registers)
                Registers[r.Id] = MeterRegister.FromNumber(r.Id, r.Unit, r.Length, r.Decimals, r.Value);
            LoadEeprom();
            return new List<byte> { 0x08 };
        }

        private void LoadEeprom()
        {
            _eeprom.Clear();
            foreach (var block in Data.Eeprom)
                for (int i = 0; i < block.Bytes.Count; i++)
                    _eeprom[(ushort)(block.Address + i)] = block.Bytes[i];
        }
    }
}
