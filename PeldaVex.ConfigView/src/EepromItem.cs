/*
 * Immutable description of a value held in EEPROM: start address, byte length, byte order, decimal
 * places, display text, limits, allowed choices, format and a multiplication factor. There are two
 * constructors. The first takes at most one minimum and one maximum and always produces lists,
 * with no allowed items and an empty format. The second takes lists as given and defaults
 * everything after the byte order. `Id` is the start address.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView
{
    internal class EepromItem : IItems
    {
        public EepromItem(ushort startAddress, byte numberOfBytes, byte numberOfDecimals, bool isLittleEndian, string headline, string description, decimal? minValues, decimal? maxValues, bool isEnabled = true,
            decimal multiplicationFactor = 1)
        {
            StartAddress = startAddress;
            NumberOfBytes = numberOfBytes;
            NumberOfDecimals = numberOfDecimals;
            IsLittleEndian = isLittleEndian;
            Headline = headline;
            Description = description;
            // A null bound becomes an empty list, not null.
            MinValues = minValues.HasValue ? new List<decimal>() { minValues.Value } : new List<decimal>();
            MaxValues = maxValues.HasValue ? new List<decimal>() { maxValues.Value } : new List<decimal>();
            AllowedItems = null;
            Format = "";
            IsEnabled = isEnabled;
            MultiplicationFactor = multiplicationFactor;
        }

        public EepromItem(ushort startAddress, byte numberOfBytes, byte numberOfDecimals, bool isLittleEndian, string headline = "", string description = "", List<decimal> minValues = null, List<decimal> maxValues = null, List<AllowedItem> allowedItems = null, string format = "", bool isEnabled = true, decimal multiplicationFactor = 1)
        {
            StartAddress = startAddress;
            NumberOfBytes = numberOfBytes;
            NumberOfDecimals = numberOfDecimals;
            IsLittleEndian = isLittleEndian;
            Headline = headline;
            Description = description;
            // Unlike the first constructor, null limits and null allowed items stay null here, so
            // consumers may see either form.
            MinValues = minValues;
            MaxValues = maxValues;
            AllowedItems = allowedItems;
            Format = format;
            IsEnabled = isEnabled;
            MultiplicationFactor = multiplicationFactor;
        }

        public ushort StartAddress { get; }
        public byte NumberOfBytes { get; }
        public bool IsLittleEndian { get; }
        public byte NumberOfDecimals { get; }

        public string Headline { get; }

        public string Description { get; }

        public List<decimal> MinValues { get; }

        public List<decimal> MaxValues { get; }

        public List<AllowedItem> AllowedItems { get; }

        public string Format { get; }

        public bool IsEnabled { get; }

        public decimal MultiplicationFactor { get; }

        /// <summary>
        /// Two items at the same start address share the same `Id`.
        /// </summary>
        public ushort Id => StartAddress;
    }
}
