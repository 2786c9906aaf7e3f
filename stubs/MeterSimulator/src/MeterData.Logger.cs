// Stand-in for the meter's own data: the loggers, histogram, flash bytes and logger key of a meter data file.
using System;
using System.Collections.Generic;

namespace MeterSimulator
{
    public partial class MeterData
    {
        /// <summary>
        /// The loggers that the compressed logger readout (B8) reads.
        /// </summary>
        public List<LoggerData> Loggers { get; set; } = new List<LoggerData>();

        public HistogramData Histogram { get; set; }

        /// <summary>
        /// Flash contents; bytes that no block gives read as erased (0xFF).
        /// </summary>
        public List<MemoryBlock> Flash { get; set; } = new List<MemoryBlock>();

        /// <summary>
        /// File holding the meter's logger key as hex, relative to the meters folder. With a key
        /// the logger is protected: its entries are read only after the GetNonce/Authenticate
        /// exchange (47 01 / 47 02) has answered the meter's nonce with AES-CMAC under that key.
        /// </summary>
        public string LoggerKeyFile { get; set; }
    }

    /// <summary>
    /// One logger: its type number, configured depth, the registers each entry holds (format as in
    /// Registers, Value unused) and its entries, oldest first, numbered from FirstId. Every entry
    /// also answers the clock registers 1002 (HHMMSS), 1003 (YYMMDD) and 348 (seconds since 2000)
    /// from its Time.
    /// </summary>
    public class LoggerData
    {
        public byte Type { get; set; }
        public ushort Depth { get; set; }
        public uint FirstId { get; set; } = 1;
        public List<RegisterData> Registers { get; set; } = new List<RegisterData>();
        public List<LoggerEntry> Entries { get; set; } = new List<LoggerEntry>();
    }

    public class LoggerEntry
    {
        public DateTime Time { get; set; }

        /// <summary>
        /// One value per logger register, in the order of LoggerData.Registers.
        /// </summary>
        public List<decimal> Values { get; set; } = new List<decimal>();
    }

    /// <summary>
    /// The histogram: Values.Count bins whose bounds are the Limits (one more than the values).
    /// </summary>
    public class HistogramData
    {
        public byte Profile { get; set; }
        public byte Status { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public byte LimitUnit { get; set; }
        public byte LimitDecimals { get; set; }
        public List<decimal> Limits { get; set; } = new List<decimal>();
        public byte ValueUnit { get; set; }
        public byte ValueDecimals { get; set; }
        public List<decimal> Values { get; set; } = new List<decimal>();
    }

    public class MemoryBlock
    {
        public uint Address { get; set; }
        public List<byte> Bytes { get; set; } = new List<byte>();
    }
}
