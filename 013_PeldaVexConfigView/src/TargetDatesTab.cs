using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Metertool.Localization;

namespace PeldaVex.ConfigView
{
	/// <summary>
	/// Target dates; meter types other than Standard use fixed EEPROM addresses or registers
	/// instead of the item list.
	/// </summary>
	public class TargetDatesTab : RegistersTab
	{
		private readonly byte _destinationAddress;
		private readonly TargetDateMeterType _targetDateMeterType;
		private static readonly string MonthlyDescription = Resources.DayChar + Resources.DayChar;

		private static readonly string YearlyDescription = Resources.MonthChar + Resources.MonthChar +
		                                                   Thread.CurrentThread.CurrentCulture.DateTimeFormat.DateSeparator +
		                                                   Resources.DayChar + Resources.DayChar;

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

		private static readonly List<decimal> TargetDate1YearlyMax = new List<decimal>
		{
			131, 231, 331, 431, 531, 631, 731, 831, 931, 1031, 1131, 1231
		};

		private static readonly List<decimal> TargetDate2YearlyMax = new List<decimal>
		{
			131, 231, 331, 431, 531, 631, 731, 831, 931, 1031, 1131, 1231, 0
		};

	    /// <summary>
	    /// Only MC402 reads directly; every other type, Standard included, uses the base read.
	    /// </summary>
	    public override bool GetValue(out object registerValue, out string errorMessage, out string stackTraceIfError)
	    {
		    if (_targetDateMeterType == TargetDateMeterType.MC402)
		    {
			    var read = ConfigurationCommunication.ReadEeprom(_destinationAddress, 0xA08,
				    4, out var dates, out errorMessage, out stackTraceIfError);
			    registerValue = new List<decimal>();
			    if (read && dates?.Count == 4)
			    {
				    var date = 0M;
				    // The four bytes are read least significant first.
				    dates.Reverse();
				    foreach (var b in dates)
				    {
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
		    if (_targetDateMeterType == TargetDateMeterType.Standard)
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
					    if (registers.Count == 1)
					    {
						    // Big-endian byte order.
						    var bytes = BitConverter.GetBytes(Convert.ToUInt32(registers[0])).ToList();
						    bytes.Reverse();
						    return ConfigurationCommunication.WriteEeprom(_destinationAddress, 0xD74,
							    bytes, out errorMessage, out stackTraceIfError);
					    }
					    break;
				    }
				    case TargetDateMeterType.MC302:
				    {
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
						    var targetDate = Convert.ToUInt16(registers[0]);
						    var success = ConfigurationCommunication.UpdateRegisters(_destinationAddress,
							    new List<ushort> {0x62}, new List<decimal> {targetDate}, out errorMessage,
							    out stackTraceIfError);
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
		    errorMessage = stackTraceIfError = Resources.WrongFormat;
		    return false;
	    }
    }
}
