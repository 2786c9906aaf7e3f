/*
 * Base for meter types that read their firmware version and CRC through a MeterCommunication
 * object. SetFirmWare stores two version bytes and packs them into FirmwareVersion, or, when the
 * first byte is zero, calls GetSoftwareRevision instead. GetCrc reads register 154 and formats it
 * as text. Both methods return true in the first element on every path, so the outcome shows only
 * in the text. MeterWithSingleRegisterVersion overrides both for meters that keep the whole
 * version in register 346 and return register objects for the CRC.
 */
using PeldaVex.Interfaces;

using Keystone.Utilities;
using Keystone.Utilities.Registers;

using Metertool.Localization;

using System;
using System.Collections.Generic;
using System.Linq;

using static PeldaVex.Common.MeterCommunication;

namespace PeldaVex.Common
{
	public abstract class Meter : IMeter, IDevice
	{
		protected MeterCommunication _loggerInteraction;

		public virtual MeterCommunication MeterCommunication
		{
			get => _loggerInteraction;
			set => _loggerInteraction = value;
		}

		protected Meter(MeterCommunication loggerInteraction)
		{
			_loggerInteraction = loggerInteraction;
		}

		public string MeterName { get; protected set; }
		public string MeterShortName { get; protected set; }
		public string Icon { get; protected set; }
		public List<ushort> SupportedMeterTypes { get; protected set; }
		public byte Version01 { get; protected set; }
		public byte Version02 { get; protected set; }
		public ushort MeterType { get; protected set; }
		public void SetMeterType(ushort meterType) => MeterType = meterType;

		/// <summary>
		/// This method set the firmware selected from the logger.
		///
		/// If version1 is 0, get the software revision from the logger and calculate the firmware version.
		/// </summary>
		/// <param name="version1">The first byte of the firmware version</param>
		/// <param name="version2">The second byte of the firmware version</param>
		public void SetFirmWare(byte version1, byte version2)
		{
			
			// The revision text is discarded; only the override in MeterWithSingleRegisterVersion
			// updates Version01, Version02 and FirmwareVersion.
			if (version1 == 0)
			{
				GetSoftwareRevision();
				return;
			}

			Version01 = version1;
			Version02 = version2;
			// The u suffix keeps the arithmetic unsigned; bytes 2 and 5 give 2 * 256 + 5 = 517.
			FirmwareVersion = version1 * 256u + version2;
		}

		public uint FirmwareVersion { get; protected set; }
		public virtual (bool, string) GetCrc()
		{
			var result = $"{Resources.CRC}: ";

			try
			{
				var registers = new List<ushort> { 154 };

				// When the read fails, only the "CRC: " prefix is returned.
				if (_loggerInteraction.GetData(63, registers, out List<decimal> values, out List<byte> statuses, out string errorMessages))
				{
					// A zero value is shown as the checksum-loading text instead of a number.
					if (values[0] != 0)
					{
						result += $"{values[0]:F0}";
					}
					else
					{
						result += Resources.LoadingSoftwareCheckSum;
					}
					return (true, result);
				}

				return (true, result);
			}
			catch (Exception)
			{
				// Exceptions, such as an empty values list, are swallowed and yield the bare
				// prefix.
				return (true, result);
			}
		}

		public virtual (bool, string) GetSoftwareRevision()
		{
			return (true, _loggerInteraction.GetRevision(Version01, Version02));
		}
	}
	
	/// <summary>
	/// This class is used for meters with a single register
	/// for the software revision
	/// </summary>
	public abstract class MeterWithSingleRegisterVersion : Meter
	{
		protected MeterWithSingleRegisterVersion(MeterCommunication loggerInteraction) : base(loggerInteraction)
		{
		}

		/// <summary>
		/// Register value 1020304 formats as "1020304", is padded to "01020304", gives version
		/// bytes 3 (characters 4–5) and 4 (characters 6–7), and FirmwareVersion 1020304.
		/// </summary>
		public override (bool, string) GetSoftwareRevision()
		{
			var result = string.Empty;

			//For dataloggers start stop uses KMP register 346 A
			//For Multimeter 310 Uses KMP register 346
			byte version01 = 0, version02 = 0;
			var registers = new List<ushort> { 346 };
			//Getdata
			var getDataResult = _loggerInteraction.GetData(63, registers,  out List<decimal> values, out List<byte> status, out string errorMessages);

			var softWareVersion = "";
			if (getDataResult)
			{
				// A value of more than eight digits stays longer than eight characters and falls
				// through to the last branch.
				softWareVersion = values[0].ToString("F0").PadLeft(8, '0');
			}

			//Check for software version
			if (softWareVersion.Length == 8)
			{
				if (getDataResult)
				{
					getDataResult = byte.TryParse(softWareVersion.Substring(4,2),  out version01);
				}

				if (getDataResult)
				{
					getDataResult = byte.TryParse(softWareVersion.Substring(6,2), out version02);
				}

				if (getDataResult)
				{
					FirmwareVersion = Convert.ToUInt32(softWareVersion);

					// The text is the software label, the padded number, then the revision for the
					// two bytes in parentheses.
					result += Resources.SoftwareAbbreviation + ": " + softWareVersion + $" ({_loggerInteraction.GetRevisionOnlyRevision(version01, version02)})";
					Version01 = version01;
					Version02 = version02;
					return (true, result);
				}

				FirmwareVersion = 0;
				return (true, result);
			}

			version01 = 0; version02 = 0;

			Version01 = version01;
			Version02 = version02;
			result += Resources.SoftwareAbbreviation + ": " + softWareVersion;
			return (true, result);
		}

		public override (bool, string) GetCrc()
		{
			var result = $"{Resources.CRC}: ";

			try
			{

				var registers = new List<ushort> { 154 };
				// This overload returns raw register objects, so the CRC can be formatted by
				// register length.
				if (_loggerInteraction.GetData(new List<byte> { 63 }, registers, out List<KmpRegister> values, out string _, out string _))
				{
					if (values[0].ConvertToDecimal() != 0)
					{
						// A 4-byte register is shown in hex with a 0x prefix (48879 gives 0xBEEF);
						// registers of any other length are shown as a whole decimal number.
						if (values[0].Length == 4)
						{
							result += "0x" + Convert.ToUInt32(values[0].ConvertToDecimal()).ToString("X2");
						}
						else
						{
							result += values[0].ConvertToDecimal().ToString("F0");
						}
					}
					else
					{
						result += Resources.LoadingSoftwareCheckSum;
					}
					return (true, result);
				}

				return (true, result);
			}
			catch (Exception)
			{
				return (true, result);
			}
		}
	}
}
