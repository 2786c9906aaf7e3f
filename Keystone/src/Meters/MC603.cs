/*
 * Drives a meter over KMP through four command helpers, all built on the base class's shared
 * communication object once the constructor has set its basic address. Each public operation opens
 * the connection, sends one or more requests, turns the returned Status into a bool and error text
 * through HandleStatus, and then closes. The bool-returning methods also close inside their catch
 * block and report the exception text instead of rethrowing. The display methods reuse the JSON
 * GetData path with fixed request strings.
 */
using System;
using System.Collections.Generic;

using Keystone.Ports;
using Keystone.Protocol;
using Keystone.Protocol.Apl;
using Keystone.Utilities.Registers;

namespace Keystone.Meters
{
	public class MC603 : KeystoneBaseModule
	{

		/// <summary>
		/// Set only in the constructor, and only after the address has been set on the shared
		/// communication object.
		/// </summary>
		protected HeatKmpCommands _heatKmp;
		protected FileDownloadKmpCommands _fileDownloadKmp;
		protected JsonToKmpCommands _jsonToKmp;
		protected CompressedLoggerReadoutKmpCommands _logCommands;

		public MC603(
			string port,
			int BaudRate,
			UInt32 Retries,
			int timeout,
			INativeSerial nativeSerial,
			StopBits stopbits = StopBits.two,
			Func<Type, Utilities.Log.ILog> type = null)
			: base(port, BaudRate, Retries, timeout, nativeSerial, stopbits, type)

		{
			// The address is set on the shared communication object before the helpers below are
			// built on it.
			this._kmpCommunication.SetBasicAddress(0x3f);

			this._heatKmp = new HeatKmpCommands(this._kmpCommunication);
			this._fileDownloadKmp = new FileDownloadKmpCommands(this._kmpCommunication);
			this._jsonToKmp = new JsonToKmpCommands(this._kmpCommunication);
			this._logCommands = new CompressedLoggerReadoutKmpCommands(this._kmpCommunication);
		}

		/// <summary>
		/// WriteEeprom, sends the values in TX frames of at most 64 bytes
		/// </summary>
		/// <param name="password"></param>
		/// <param name="startAddress"></param>
		/// <param name="eepromValues"></param>
		public void WriteEeprom(UInt16 Password, UInt16 StartAddress, List<byte> EepromValues)
		{
			// write 64 bytes
			int numberOfBlocks = 1 + (EepromValues.Count - 1) / 64;
			// Splits the data into 64-byte blocks; for example, 130 bytes gives 1 + 129 / 64 = 3
			// blocks of 64, 64 and 2 bytes. With 128 bytes there are 2 full blocks and the short
			// branch is never taken. An empty list still gives 1 + (-1) / 64 = 1 block, and that
			// block sends zero bytes.
			int bytesToSend = EepromValues.Count;
			// The connection is opened once and held for all blocks.
			this.Open();
			for (int i = 0; i < numberOfBlocks; i++)
			{
				// special case for the last packet of data
				if (bytesToSend >= 64)
				{
					// Each block goes to StartAddress plus 64 times its index. The sum is cast to
					// UInt16, so it wraps past 65535.
					Keystone.Protocol.Status status = this._generalKmpCommands.WriteEeprom(Password, (UInt16)(StartAddress + i * 64), EepromValues.GetRange(i * 64, 64));
					HandleStatus("WriteEeprom", status);
					bytesToSend = bytesToSend - 64;
				}
				else
				{
					// Only the final block can be shorter, and it sends just the bytes that are
					// left.
					Keystone.Protocol.Status status = this._generalKmpCommands.WriteEeprom(Password, (UInt16)(StartAddress + i * 64), EepromValues.GetRange(i * 64, bytesToSend));
					HandleStatus("WriteEeprom", status);
				}
			}
			this.InternalClose();
		}

		public void GetRegister(MC603Registers registerId, out KmpRegister register)
		{
			base.GetRegister((ushort)registerId, out register);
		}

		public bool GetRegister(MC603Registers registerId, out KmpRegister register, out string errorMessage, out string StackTraceIfError)
		{
			return base.GetRegister((ushort)registerId, out register, out errorMessage, out StackTraceIfError);
		}
		
		#region Data and logger

		/// <summary>
		/// Sends a request string through the JSON-to-KMP helper and returns the reply text in
		/// answer. The result is false if the status check fails or any step throws.
		/// </summary>
		public bool GetData(string request, out string answer, out string ErrorMessage, out string StackTraceIfError)
		{
			// The out values are set before the try block so they are defined even on the
			// exception path.
			answer = "";
			bool res = false;
			try
			{
				this.Open();
				Status stat = _jsonToKmp.GetData(request, out answer);
				res = this.HandleStatus("GetData", stat, out ErrorMessage, out StackTraceIfError);
				this.InternalClose();
			}
			catch (Exception ex)
			{
				this.InternalClose();
				ErrorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				return false;
			}

			return res;
		}

		public bool ResetDataLogger(out string ErrorMessage, out string StackTraceIfError)
		{
			// Writes a fixed seven-byte value to register 232 under calendar id 0 through the
			// general PutRegister command.
			UInt16 calendarID = 0;
			UInt16 registerid = 232; //MC603LogConfigurationCalendar15Minute
			List<byte> rest = new List<byte>();
			rest.Add(0x33);
			rest.Add(0x04);
			rest.Add(0x00);
			rest.AddRange(new List<byte> { 0x00, 0x00, 0x00, 0x00 });

			this.Open();
			Keystone.Protocol.Status stat = _generalKmpCommands.PutRegister(calendarID, registerid, rest);
			bool res = this.HandleStatus("ResetDataLogger", stat, out ErrorMessage, out StackTraceIfError);
			this.InternalClose();

			return res;
		}

		public bool GetLogConfiguration(byte LoggerType, out byte dueDateFormat1, out UInt16 dueDate1, out byte dueDateFormat2, out UInt16 dueDate2, out byte maxIntervalRecordsFormat, out byte maxIntervalRecords, out byte intervalFormat, out byte interval, out UInt16 depth, out List<UInt16> arrRegisterIds, out string errorMessage, out string StackTraceIfError)
		{
			// Every out value gets a default first, because the catch path returns without the
			// helper having set them.
			dueDateFormat1 = 0;
			dueDate1 = 0;
			dueDateFormat2 = 0;
			dueDate2 = 0;
			maxIntervalRecordsFormat = 0;
			maxIntervalRecords = 0;
			intervalFormat = 0;
			interval = 0;
			depth = 0;
			arrRegisterIds = new List<UInt16>();



			bool res = false;
			try
			{
				this.Open();
				Status stat = _logCommands.GetLogConfiguration(LoggerType, out dueDateFormat1, out dueDate1, out dueDateFormat2, out dueDate2, out maxIntervalRecordsFormat, out maxIntervalRecords, out intervalFormat, out interval, out depth, out arrRegisterIds);
				res = this.HandleStatus("GetLogConfiguration", stat, out errorMessage, out StackTraceIfError);
				this.InternalClose();
			}
			catch (Exception ex)
			{
				this.InternalClose();
				errorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				return false;
			}
			return res;
		}

		/// <summary>
		/// Reads logger entries from the absolute log id fromLogID onward. It also reports the
		/// first id in the reply and the newest id held by the logger.
		/// </summary>
		public bool GetLogIdPastAbs(byte loggerType, List<UInt16> arrRegisterIds, uint fromLogID, UInt16 numberOfEntriesToRead, out List<List<KmpRegister>> arrArrRegisters, out uint firstLogIDInResponse, out uint latestLogIDInLogger, out UInt16 info, out string errorMessage, out string StackTraceIfError)
		{
			arrArrRegisters = new List<List<KmpRegister>>();
			firstLogIDInResponse = latestLogIDInLogger = 0;
			info = 0;
			bool res = false;
			try
			{
				this.Open();
				Status stat = _logCommands.GetLogIdPastAbs(loggerType, arrRegisterIds, fromLogID, numberOfEntriesToRead, out arrArrRegisters, out firstLogIDInResponse, out latestLogIDInLogger, out info);
				res = this.HandleStatus("GetLogIdPastAbs", stat, out errorMessage, out StackTraceIfError);
				this.InternalClose();

			}
			catch (Exception ex)
			{
				this.InternalClose();
				errorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				return false;
			}
			return res;
		}

		/// <summary>
		/// Reads entries counted back from the newest log entry by logEntryOffset, rather than from
		/// an absolute id.
		/// </summary>
		public bool GetLogLastEntryPastAbs(byte loggerType, List<ushort> arrRegisterIds, ushort logEntryOffset, ushort numberOfEntriesToRead, out List<List<KmpRegister>> arrArrRegisters, out uint firstLogIDInResponse, out uint latestLogIDInLogger, out ushort info, out string errorMessage, out string StackTraceIfError)
		{
			arrArrRegisters = new List<List<KmpRegister>>();
			firstLogIDInResponse = latestLogIDInLogger = 0;
			info = 0;
			bool res = false;
			try
			{
				this.Open();
				Status stat = _logCommands.GetLogLastEntryPastAbs(loggerType, arrRegisterIds, logEntryOffset, numberOfEntriesToRead, out arrArrRegisters, out firstLogIDInResponse, out latestLogIDInLogger, out info);
				res = this.HandleStatus("GetLogLastEntryPastAbs", stat, out errorMessage, out StackTraceIfError);
				this.InternalClose();
			}
			catch (Exception ex)
			{
				this.InternalClose();
				errorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				return false;
			}
			return res;
		}
		/// <summary>
		/// Reads several registers in one request and splits the raw reply into KmpRegister
		/// objects.
		/// </summary>
		public bool GetData(List<ushort> arrRegisterIds, out List<KmpRegister> arrRegisters, out string errorMessage, out string StackTraceIfError)
		{
			bool res = false;
			arrRegisters = new List<KmpRegister>();
			try
			{
				this.Open();
				List<byte> response = new List<byte>();
				Status stat = _generalKmpCommands.GetRegister(arrRegisterIds, response);
				res = this.HandleStatus("GetData", stat, out errorMessage, out StackTraceIfError);
				// The reply is parsed only when the status check passes; otherwise the list stays
				// empty.
				if (res)
				{
					int j = 0;
					// Each entry takes 5 bytes plus the length of its value, so a first register
					// holding 4 value bytes starts at 0 and the next one starts at 9. An empty
					// reply gives an empty list.
					while (j < response.Count)
					{
						KmpRegister register = response.ToRegister(j);
						arrRegisters.Add(register);
						j = j + 5 + register.RegisterValue.Count;
					}
				}
				this.InternalClose();
			}
			catch (Exception ex)
			{
				this.InternalClose();
				errorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				// If decoding throws partway through, the registers already added stay in
				// arrRegisters.
				return false;
			}
			return res;
		}

		/// <summary>
		/// Start CCC for selftest
		/// </summary>
		/// <param name="ErrorMessage"></param>
		/// <param name="StackTraceIfError"></param>
		/// <returns></returns>
		public bool StartAutoDetectCCC(out string ErrorMessage, out string StackTraceIfError)
		{

			// Starts the CCC auto-detect through the heat command helper, using the usual open,
			// status check and close sequence.
			bool res = false;
			try
			{
				this.Open();
				Status stat = _heatKmp.StartAutoDetectCCC();
				res = this.HandleStatus("StartAutoDetectCCC", stat, out ErrorMessage, out StackTraceIfError);
				this.InternalClose();
			}
			catch (Exception ex)
			{
				this.InternalClose();
				ErrorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				return false;
			}
			return res;
		}

		/// <summary>
		/// Hides or shows the loggers; fails if the meter does not approve the request
		/// </summary>
		/// <param name="HideLoggers"></param>
		/// <param name="ErrorMessage"></param>
		/// <param name="StackTraceIfError"></param>
		/// <returns></returns>

		public bool SetHideLoggers(bool HideLoggers, out string ErrorMessage, out string StackTraceIfError)
		{

			bool res = false;
			// The meter takes the flag as a byte, 1 to hide and 0 to show.
			byte hideLoggers = HideLoggers ? (byte)1 : (byte)0;
			byte ucApproval = 0;
			try
			{
				this.Open();
				Status stat = _logCommands.SetHideLoggers(hideLoggers, out ucApproval);
				res = this.HandleStatus("SetHideLoggers", stat, out ErrorMessage, out StackTraceIfError);
				#region check acknowledgement
				// A good transport status is not enough: the reply byte must be exactly 1. Any
				// other value turns the result false, but StackTraceIfError keeps whatever
				// HandleStatus set.
				if (res && ucApproval != 1)
				{
					res = false;
					ErrorMessage = "SetHideLoggers request rejected";

				}
				#endregion
				this.InternalClose();
			}
			catch (Exception ex)
			{
				this.InternalClose();
				ErrorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				return false;
			}
			return res;
		}

		public bool DisplaySetIntoStandby(out string ErrorMessage, out string StackTraceIfError)
		{
			// Sends a fixed request string through the JSON GetData path and drops the reply text.
			return GetData(DisplayCommands.SetIntoStandby, out string dummy, out ErrorMessage, out StackTraceIfError);
		}

		/// <summary>
		/// Sends a string cobination of 1 byte commands and 3 byte commands (nm3 and display element) to the display
		/// </summary>
		/// <param name="DisplayCommand"></param>
		/// <param name="ErrorMessage"></param>
		/// <param name="StackTraceIfError"></param>
		/// <returns></returns>
		public bool DisplaySendCommand(string DisplayCommand, out string ErrorMessage, out string StackTraceIfError)
		{
			// The caller's string goes to GetData unchanged, so it must already be in the form
			// that GetData accepts.
			return GetData(DisplayCommand, out string dummy, out ErrorMessage, out StackTraceIfError);
		}

		public bool DisplayReturnFromStandby(out string ErrorMessage, out string StackTraceIfError)
		{
			return GetData(DisplayCommands.ReturnFromStandby, out string dummy, out ErrorMessage, out StackTraceIfError);
		}

		/// <summary>
		/// Fixed request strings for GetData, sent through DisplaySendCommand or the standby
		/// methods.
		/// </summary>
		public static class DisplayCommands
		{
			public const string GetSerialNumber = "02";
			public const string SetIntoStandby = "2700";
			public const string ReturnFromStandby = "2701";

			public const string ElementsOn_Light_half_seg =
				"431012344008a04020" +
				"AA0AC0AA" +
				"AA0AC0AA" +
				"AA0AC0AA" +
				"AA0AC0AA" +
				"A1000000" +
				"A1000000" +
				"A1000000" +
				"A1000000";

			public const string ElementsOn_Light_C0_C2 =
				"431012344008a04020" +
				"FFFFFFFF00000000" +
				"FFFFFFFF00000000" +
				"FFFFFFFF00000000" +
				"FFFFFFFF00000000" + "1b";

			public const string ElementsOn_NoLight_half_seg =
				"431012344008a040205D0550BA5D0550BA5D0550BA5D0550BA43000000430000004300000043000000";

			public const string ElementsOn_NoLight_C0_C2 =
				"431012344008a04020" +
				"FFFFFFFF00000000" +
				"FFFFFFFF00000000" +
				"FFFFFFFF00000000" +
				"FFFFFFFF00000000" + "1b";

			public const string ElementsOn_All =
				"431012344008a04020" +
				"FFFFFFFF" +
				"FFFFFFFF" +
				"FFFFFFFF" +
				"FFFFFFFF" +
				"FFFFFFFF" +
				"FFFFFFFF" +
				"FFFFFFFF" +
				"FFFFFFFF";

			public const string ElementsOff =
				"431012344008a040200000000000000000000000000000000000000000000000000000000000000000";
		}
		#endregion
	}
}
