// Stand-in for a KMP meter (a device): answers request frames from a meter data file and keeps written values for the run.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeterSimulator
{
    /// <summary>
    /// The meter's data link and command set. Answer takes an unstuffed request body and returns
    /// the reply body (with CRC), or null when the meter stays silent (bad CRC, other address,
    /// unknown command). Commands maps a CID to a handler from request APL (CID first) to reply
    /// APL; more commands are added by adding handlers.
    /// </summary>
    public partial class SimulatedMeter
    {
        public const ushort SerialNoRegister = 1001;
        public const ushort ClockRegister = 1002;
        public const ushort DateRegister = 1003;
        /// <summary>
        /// The time, in two encodings: the meter's own register holds the clock packed as bytes
        /// (year-2000, month, day, hour, minute, second); a logger entry gives it as seconds since 2000.
        /// </summary>
        public const ushort TimeRegister = 348;

        public SimulatedMeter(MeterData data)
        {
            Data = data;
            foreach (var r in data.Registers)
                Registers[r.Id] = MeterRegister.FromNumber(r.Id, r.Unit, r.Length, r.Decimals, r.Value);
            if (!Registers.ContainsKey(SerialNoRegister))
                Registers[SerialNoRegister] = MeterRegister.FromNumber(SerialNoRegister, 51, 4, 0, data.SerialNo);

            Commands[0x01] = GetType;
            Commands[0x09] = SetClock;
            Commands[0x10] = GetRegister;
            Commands[0x11] = PutRegister;
            AddLoggerCommands();
            AddConfigurationCommands();
        }

        public MeterData Data { get; }
        public Dictionary<ushort, MeterRegister> Registers { get; } = new Dictionary<ushort, MeterRegister>();
        private Dictionary<byte, Func<List<byte>, List<byte>>> Commands { get; } = new Dictionary<byte, Func<List<byte>, List<byte>>>();

        public List<byte> Answer(List<byte> body)
        {
            if (body.Count < 3 || KmpWire.Crc(body) != 0)
                return null;
            var frame = body.GetRange(0, body.Count - 2);
            if (frame[0] == 0xFE)
                return AnswerExtended(frame);
            if (frame[0] != Data.Address)
                return null;
            var reply = Execute(frame.GetRange(1, frame.Count - 1));
            if (reply == null)
                return null;
            reply.Insert(0, Data.Address);
            return KmpWire.WithCrc(reply);
        }

        /// <summary>
        /// Extended link: FE ver dest(2) src(2) seq 00 APL; the reply swaps the addresses, echoes
        /// version and sequence, and puts status 01 (Ack) where the request has 00.
        /// </summary>
        private List<byte> AnswerExtended(List<byte> frame)
        {
            if (frame.Count < 9 || ((frame[2] << 8) | frame[3]) != Data.ExtendedAddress)
                return null;
            var reply = Execute(frame.GetRange(8, frame.Count - 8));
            if (reply == null)
                return null;
            reply.InsertRange(0, new[] { (byte)0xFE, frame[1], frame[4], frame[5], frame[2], frame[3], frame[6], (byte)0x01 });
            return KmpWire.WithCrc(reply);
        }

        private List<byte> Execute(List<byte> apl)
        {
            if (apl.Count == 0 || !Commands.TryGetValue(apl[0], out var command))
                return null;
            return command(apl);
        }

        private List<byte> GetType(List<byte> apl)
        {
            var reply = new List<byte> { 0x01, (byte)(Data.MeterType >> 8), (byte)Data.MeterType };
            reply.AddRange(Data.Firmware);
            return reply;
        }

        /// <summary>
        /// Request: 10 n id(2)...; reply: 10 then id(2) unit length sigexp value for each known id.
        /// </summary>
        private List<byte> GetRegister(List<byte> apl)
        {
            var reply = new List<byte> { 0x10 };
            for (int i = 0; i < apl[1] && 3 + 2 * i < apl.Count; i++)
            {
                ushort id = (ushort)((apl[2 + 2 * i] << 8) | apl[3 + 2 * i]);
                if (Registers.TryGetValue(id, out var register))
                    reply.AddRange(register.ToBytes());
            }
            return reply;
        }

        /// <summary>
        /// Request: 11 password(2) id(2) unit length sigexp value; a known register takes the new
        /// format and value. Reply: 11 and the id when written.
        /// </summary>
        private List<byte> PutRegister(List<byte> apl)
        {
            var reply = new List<byte> { 0x11 };
            if (apl.Count < 8)
                return reply;
            ushort id = (ushort)((apl[3] << 8) | apl[4]);
            int length = apl[6];
            if (Registers.ContainsKey(id) && apl.Count >= 8 + length)
            {
                Registers[id] = new MeterRegister(id, apl[5], apl[7], apl.GetRange(8, length));
                reply.Add(apl[3]);
                reply.Add(apl[4]);
            }
            return reply;
        }

        /// <summary>
        /// Request: 09 date(4) time(4), decimal coded YYMMDD and HHMMSS; sets registers 1003 and
        /// 1002.
        /// </summary>
        private List<byte> SetClock(List<byte> apl)
        {
            if (apl.Count >= 9)
            {
                SetNumber(DateRegister, (apl[1] << 24) | (apl[2] << 16) | (apl[3] << 8) | apl[4]);
                SetNumber(ClockRegister, (apl[5] << 24) | (apl[6] << 16) | (apl[7] << 8) | apl[8]);
            }
            return new List<byte> { 0x09 };
        }

        private void SetNumber(ushort id, long value)
        {
            if (Registers.TryGetValue(id, out var r))
                Registers[id] = new MeterRegister(id, r.Unit, 0, MeterRegister.ToBytes((ulong)value, r.Length));
        }
    }

    /// <summary>
    /// A register in KMP form: unit, sign/exponent (bit 7 value sign, bit 6 exponent sign, bits
    /// 0-5 exponent) and big-endian value bytes.
    /// </summary>
    public class MeterRegister
    {
        public MeterRegister(ushort id, byte unit, byte signExponent, List<byte> value)
        {
            Id = id;
            Unit = unit;
            SignExponent = signExponent;
            Value = value;
        }

        public ushort Id { get; }
        public byte Unit { get; }
        public byte SignExponent { get; }
        public List<byte> Value { get; }
        public byte Length => (byte)Value.Count;

        public static MeterRegister FromNumber(ushort id, byte unit, byte length, byte decimals, decimal number)
        {
            byte signExponent = (byte)((number < 0 ? 0x80 : 0) | (decimals > 0 ? 0x40 | decimals : 0));
            ulong scaled = (ulong)Math.Round(Math.Abs(number) * (decimal)Math.Pow(10, decimals));
            return new MeterRegister(id, unit, signExponent, ToBytes(scaled, length));
        }

        public decimal ToNumber()
        {
            decimal value = Value.Aggregate(0m, (v, b) => v * 256 + b);
            int exponent = SignExponent & 0x3F;
            value = (SignExponent & 0x40) != 0 ? value / (decimal)Math.Pow(10, exponent) : value * (decimal)Math.Pow(10, exponent);
            return (SignExponent & 0x80) != 0 ? -value : value;
        }

        public List<byte> ToBytes()
        {
            var bytes = new List<byte> { (byte)(Id >> 8), (byte)Id, Unit, Length, SignExponent };
            bytes.AddRange(Value);
            return bytes;
        }

        public static List<byte> ToBytes(ulong value, int length)
        {
            var bytes = new List<byte>();
            for (int i = length - 1; i >= 0; i--)
                bytes.Add((byte)(value >> (8 * i)));
            return bytes;
        }
    }
}
