/*
 * Builds the target date items for one meter type and reads or writes those dates on the device.
 * The constructor hands Items(...) to the base class, so reads for most types go through
 * RegistersTab using the item kinds and byte orders chosen there. MC402 reads are done here from a
 * fixed four-byte EEPROM block. Writes for every type except OnlyRegisters skip the base and go to
 * fixed registers or EEPROM addresses, each type with its own value count. A wrong value type, a
 * wrong count or a failed MC402 read returns false with Resources.WrongFormat in both outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Metertool.Localization;

namespace PeldaVex.ConfigView
{
	/// <summary>
	/// Target dates; meter types other than OnlyRegisters use fixed EEPROM addresses or registers
	/// instead of the item list.
	/// </summary>
	public class TargetDatesTab : RegistersTab
	{
		/// <summary>
		/// Kept here as well so the direct reads and writes in this class can use the address.
		/// </summary>
		private readonly byte _destinationAddress;
		private readonly TargetDateMeterType _targetDateMeterType;
		private static readonly string MonthlyDescription = Resources.DayChar + Resources.DayChar;

		/// <summary>
		/// Month, month, date separator, day, day, matching the month*100+day layout of yearly
		/// values.
		/// </summary>
		private static readonly string YearlyDescription = Resources.MonthChar + Resources.MonthChar +
		                                                   Thread.CurrentThread.CurrentCulture.DateTimeFormat.DateSeparator +
		                                                   Resources.DayChar + Resources.DayChar;

		/// <summary>
		/// The separator comes from the culture of the thread that first initializes this class, so
		/// the format can differ by locale.
		/// </summary>
		private static readonly string DateFormat =
			"00" + Thread.CurrentThread.CurrentCulture.DateTimeFormat.DateSeparator + "00";

		private static readonly string MonthFormat = "00";

		/// <summary>
		/// Yearly dates as month*100+day, e.g. 1231 is 31 December; each minimum pairs with the
		/// maximum at the same index.
		/// </summary>
		private static readonly List<decimal> TargetDate1YearlyMin = new List<decimal>
		{
			101, 201, 301, 401, 501, 601, 701, 801, 901, 1001, 1101, 1201
		};

		/// <summary>
		/// The extra 0..0 range allows 0 as a value.
		/// </summary>
		private static readonly List<decimal> TargetDate2YearlyMin = new List<decimal>
		{
			101, 201, 301, 401, 501, 601, 701, 801, 901, 1001, 1101, 1201, 0
		};

		/// <summary>
		/// Pairs index by index with TargetDate1YearlyMin to give twelve ranges, one per month,
		/// e.g. 101..131 for January.
		/// </summary>
		private static readonly List<decimal> TargetDate1YearlyMax = new List<decimal>
		{
			131, 231, 331, 431, 531, 631, 731, 831, 931, 1031, 1131, 1231
		};

		/// <summary>
		/// The final 0 pairs with the final 0 minimum to form the 0..0 range.
		/// </summary>
		private static readonly List<decimal> TargetDate2YearlyMax = new List<decimal>
		{
			131, 231, 331, 431, 531, 631, 731, 831, 931, 1031, 1131, 1231, 0
		};

		/// <summary>
		/// The items are where each meter type reads its dates: registers 327/329 and 328/330
		/// (yearly/monthly date 1 and 2), or the EEPROM addresses that SetValue writes.
		/// </summary>
		public TargetDatesTab(Requirements requirements, TargetDateMeterType targetDateMeterType, uint minVersion = 0, byte destinationAddress = 63)
			: base(Resources.TargetDates, RegisterType.TargetDates, requirements, Items(targetDateMeterType), minVersion, destinationAddress)
		{
			_targetDateMeterType = targetDateMeterType;
			_destinationAddress = destinationAddress;
		}

		private static List<IItems> Items(TargetDateMeterType targetDateMeterType)
		{
			// With bytes 0 this makes a register item; otherwise it makes an EEPROM item of that
			// many bytes, with id as its address.
			IItems Yearly(ushort id, string headline, List<decimal> min, List<decimal> max, byte bytes = 0, bool isLittleEndian = false) => bytes == 0
				? (IItems) new RegisterItem(id, headline, YearlyDescription, min, max, null, DateFormat)
				: new EepromItem(id, bytes, 0, isLittleEndian, headline, YearlyDescription, min, max, null, DateFormat);
			var monthly1 = new List<decimal> {1};
			// monthly1 with maximum 31 gives the range 1..31; monthly2 adds a 0..0 range so
			// monthly date 2 may be 0.
			var monthly2 = new List<decimal> {1, 0};
			switch (targetDateMeterType)
			{
				case TargetDateMeterType.MC302:
					// isLittleEndian stays false, so the base read reverses the two bytes and the
					// first byte read becomes least significant.
					return new List<IItems> {Yearly(0x183, Resources.TargetDate, TargetDate1YearlyMin, TargetDate1YearlyMax, 2)};
				case TargetDateMeterType.MC302MinF9:
					// SetValue expects the values in this order: register 0x62, then EEPROM 0x19F.
					return new List<IItems>
					{
						Yearly(0x62, Resources.TargetDate, TargetDate1YearlyMin, TargetDate1YearlyMax),
						new EepromItem(0x19F, 2, 0, false, Resources.MonthlyTargetDate, MonthlyDescription, monthly1, new List<decimal> {31}, null, MonthFormat)
					};
				case TargetDateMeterType.MC402:
					// GetValue reads this address itself rather than through the base read of this
					// item.
					return new List<IItems> {Yearly(0xA08, Resources.TargetDate, TargetDate1YearlyMin, TargetDate1YearlyMax, 4)};
				case TargetDateMeterType.MC601:
				case TargetDateMeterType.MC602:
				case TargetDateMeterType.MC801:
					return new List<IItems> {Yearly(0xD74, Resources.TargetDate, TargetDate1YearlyMin, TargetDate1YearlyMax, 4, true)};
				default:
					// Items are ordered yearly 1, monthly 1, yearly 2, monthly 2, which is not the
					// id order; SetValue matches values by this order.
					return new List<IItems>
					{
						Yearly(327, Resources.TargetDate1, TargetDate1YearlyMin, TargetDate1YearlyMax),
						new RegisterItem(329, Resources.MonthlyTargetDate1, MonthlyDescription, monthly1, new List<decimal> {31}, null, MonthFormat),
						Yearly(328, Resources.TargetDate2, TargetDate2YearlyMin, TargetDate2YearlyMax),
						new RegisterItem(330, Resources.MonthlyTargetDate2, MonthlyDescription, monthly2, new List<decimal> {31, 0}, null, MonthFormat)
					};
			}
		}

	    /// <summary>
	    /// Only MC402 reads directly; every other type, OnlyRegisters included, uses the base read.
	    /// </summary>
	    public override bool GetValue(out object registerValue, out string errorMessage, out string stackTraceIfError)
	    {
		    if (_targetDateMeterType == TargetDateMeterType.MC402)
		    {
			    var read = ConfigurationCommunication.ReadEeprom(_destinationAddress, 0xA08,
				    4, out var dates, out errorMessage, out stackTraceIfError);
			    registerValue = new List<decimal>();
			    // A null or short result is reported as WrongFormat, replacing any message from
			    // ReadEeprom.
			    if (read && dates?.Count == 4)
			    {
				    var date = 0M;
				    // The four bytes are read least significant first.
				    dates.Reverse();
				    foreach (var b in dates)
				    {
					    // E.g. bytes read as 0xCF, 0x04, 0x00, 0x00 become 0x00, 0x00, 0x04, 0xCF
					    // after the reverse and give 4*256+207 = 1231.
					    date = date * 256M + b;
				    }

				    registerValue = new List<decimal> {date};
				    return true;
			    }

			    errorMessage = stackTraceIfError = Resources.WrongFormat;
			    return false;
		    }
		    else
		    {
			    return base.GetValue(out registerValue, out errorMessage, out stackTraceIfError);
		    }
	    }

	    public override bool SetValue(object registerValue, out string errorMessage, out string stackTraceIfError)
	    {
		    // Only this type writes through the item list, matching values to items by index.
		    if (_targetDateMeterType == TargetDateMeterType.OnlyRegisters)
		    {
			    return base.SetValue(registerValue, out errorMessage, out stackTraceIfError);
		    }

		    if (registerValue is List<decimal> registers)
		    {
			    switch (_targetDateMeterType)
			    {
				    case TargetDateMeterType.MC601:
				    case TargetDateMeterType.MC602:
				    case TargetDateMeterType.MC801:
				    {
					    // Convert.ToUInt32 rounds to a whole number and throws for negative or too
					    // large values; e.g. 1231 is written as 0x00, 0x00, 0x04, 0xCF on a
					    // little-endian host.
					    if (registers.Count == 1)
					    {
						    // Big-endian byte order.
						    var bytes = BitConverter.GetBytes(Convert.ToUInt32(registers[0])).ToList();
						    bytes.Reverse();
						    return ConfigurationCommunication.WriteEeprom(_destinationAddress, 0xD74,
							    bytes, out errorMessage, out stackTraceIfError);
					    }
					    // A wrong count leaves the switch and ends at the WrongFormat return.
					    break;
				    }
				    case TargetDateMeterType.MC302:
				    {
					    // E.g. 1231 gives the two bytes 0xCF, 0x04 on a little-endian host.
					    if (registers.Count == 1)
					    {
						    // These two writes keep the byte order of BitConverter, which follows
						    // the host.
						    var bytes = BitConverter.GetBytes(Convert.ToUInt16(registers[0])).ToList();
						    return ConfigurationCommunication.WriteEeprom(_destinationAddress, 0x183,
							    bytes, out errorMessage, out stackTraceIfError);
					    }
					    break;
				    }
				    case TargetDateMeterType.MC402:
				    {
					    if (registers.Count == 1)
					    {
						    var bytes = BitConverter.GetBytes(Convert.ToUInt32(registers[0])).ToList();
						    return ConfigurationCommunication.WriteEeprom(_destinationAddress, 0xA08,
							    bytes, out errorMessage, out stackTraceIfError);
					    }
					    break;
				    }
				    case TargetDateMeterType.MC302MinF9:
				    {
					    // Expects two values: the register target date first, then the EEPROM
					    // value.
					    if (registers.Count == 2)
					    {
						    // The value is rounded to a ushort and then widened back to decimal
						    // for the register update.
						    var targetDate = Convert.ToUInt16(registers[0]);
						    var success = ConfigurationCommunication.UpdateRegisters(_destinationAddress,
							    new List<ushort> {0x62}, new List<decimal> {targetDate}, out errorMessage,
							    out stackTraceIfError);
						    // This conversion runs before the success check, so an out-of-range
						    // monthly value throws even after the register update has gone
						    // through.
						    var bytes = BitConverter.GetBytes(Convert.ToUInt16(registers[1])).ToList();
						    // The EEPROM write runs only if the register update worked.
						    if (success)
						    {
							    success = ConfigurationCommunication.WriteEeprom(_destinationAddress, 0x19F,
								    bytes, out errorMessage, out stackTraceIfError);
						    }
						    return success;
					    }
					    break;
				    }
			    }
		    }
		    // Reached for a value that is not a List<decimal>, for a wrong count, or for a meter
		    // type with no case above.
		    errorMessage = stackTraceIfError = Resources.WrongFormat;
		    return false;
	    }
    }
}
