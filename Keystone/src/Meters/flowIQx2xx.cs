/*
 * Wraps a meter module's command helpers behind public methods. Most of them open the connection,
 * send one command (or a series of EEPROM chunks), pass the returned Status to HandleStatus under
 * the method's own name, and close again with InternalClose. Several operations come in two
 * shapes. The Boolean form catches exceptions, closes, and reports the message and stack trace
 * through out strings. The void form lets exceptions reach the caller. The file-transfer methods
 * all take a caller-supplied session id, while the logger, histogram and multi-register reads hand
 * back decoded KmpRegister lists.
 */
namespace Keystone.Meters
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using Keystone.Ports;
	using Keystone.Protocol;
	using Keystone.Protocol.Apl;
	using Keystone.Utilities.Log;
	using Keystone.Utilities.Registers;

	/// <summary>
	/// Open, InternalClose, HandleStatus, GetRegister, _kmpCommunication and _generalKmpCommands
	/// come from KeystoneBaseModule; this class adds device-specific command helpers on top of
	/// them.
	/// </summary>
	public class flowIQx2xx : KeystoneBaseModule
	{
		/// <summary>
		/// Each of the four helpers below sends a different group of commands, and all four are
		/// built in the constructor.
		/// </summary>
		protected HeatKmpCommands _heatKmp;
		protected FileDownloadKmpCommands _fileDownloadKmp;
		protected JsonToKmpCommands _jsonToKmp;
		protected CompressedLoggerReadoutKmpCommands _logCommands;
		public flowIQx2xx(string port, int BaudRate, uint Retries, int timeout, INativeSerial nativeSerial, StopBits stopbits = StopBits.Two, Func<Type, ILog> type = null) : 
			base(port, BaudRate, Retries, timeout, nativeSerial, stopbits, type)
		{
			this._kmpCommunication.SetBasicAddress(0x3f); // Unit Control
			// Every helper receives the same _kmpCommunication object, the one whose basic address
			// was just set, so all of them share it rather than owning separate ones.
			_heatKmp = new HeatKmpCommands(_kmpCommunication);
			_fileDownloadKmp = new FileDownloadKmpCommands(_kmpCommunication);
			_jsonToKmp = new JsonToKmpCommands(_kmpCommunication);
			_logCommands = new CompressedLoggerReadoutKmpCommands(_kmpCommunication);
		}
		/// <summary>
		/// Writes EepromValues in chunks of at most 64 bytes inside a single Open/InternalClose.
		/// Each chunk is addressed at StartAddress plus its byte offset, so 150 bytes at 0x0100
		/// become 64 at 0x0100, 64 at 0x0140 and 22 at 0x0180.
		/// </summary>
		public void WriteEeprom(UInt16 Password, UInt16 StartAddress, List<byte> EepromValues)
		{
			Open();
			// Ceiling division: 150 bytes gives 1 + 149/64 = 3 calls. An empty list gives 1 +
			// (-1)/64 = 1, because integer division truncates toward zero, so one zero-length
			// write is still sent.
			int TimesCalled = 1 + (EepromValues.Count - 1) / 64; //64 bytes per call maximumByCommunication
			int BytesLeft = EepromValues.Count;
			for (int i = 0; i < TimesCalled; ++i)
			{
				// Only the last chunk can be shorter than 64; BytesLeft is not reduced in that
				// branch because the loop ends after it.
				if (BytesLeft >= 64)
				{
					Status ret = this._generalKmpCommands.WriteEeprom(Password, (UInt16)(StartAddress + i * 64), EepromValues.GetRange(i * 64, 64));
					this.HandleStatus("WriteEeprom", ret);
					BytesLeft -= 64;
				}
				else
				{
					Status ret = this._generalKmpCommands.WriteEeprom(Password, (UInt16)(StartAddress + i * 64), EepromValues.GetRange(i * 64, BytesLeft));
					this.HandleStatus("WriteEeprom", ret);
				}
			}
			InternalClose();
		}

		/// <summary>
		/// Casts the typed register id to its UInt16 value and reads it through the base class; the
		/// module identifier getters further down rely on this overload.
		/// </summary>
		public void GetRegister(flowIQx2xxRegisters registerId, out KmpRegister register)
		{
			base.GetRegister((UInt16)registerId, out register);
		}

		/// <summary>
		/// Sends a fixed seven-byte payload to register 232 at address 0 through PutRegister and
		/// returns HandleStatus's verdict. There is no catch here, so an exception from Open or the
		/// write reaches the caller.
		/// </summary>
		public bool ResetDataLogger(out String ErrorMessage, out String StackTraceIfError)
		{
			UInt16 SendToAddress = 0;
			UInt16 RegisterId = 232;
			var sendData = new List<Byte>();
			sendData.Add(51);
			sendData.Add(4); // BytesTransfered
			sendData.Add(0);
			sendData.AddRange(new List<Byte>() { 0, 0, 0, 0 });
			Open();
			Status ret = this._generalKmpCommands.PutRegister(SendToAddress, RegisterId, sendData);
			var retValue = this.HandleStatus("ResetDataLogger", ret, out ErrorMessage, out StackTraceIfError);
			InternalClose();
			return retValue;
		}
		/// <summary>
		/// Passes a text request to the JSON helper and returns its text answer. answer is set to
		/// an empty string first so it has a value when an exception is thrown.
		/// </summary>
		public bool GetData(String request, out String answer, out String ErrorMessage, out String StackTraceIfError)
		{
			answer = "";
			var retValue = false;
			try
			{
				Open();
				Status ret = this._jsonToKmp.GetData(request, out answer);
				retValue = this.HandleStatus("GetData", ret, out ErrorMessage, out StackTraceIfError);
				InternalClose();
			}
			catch (Exception ex)
			{
				// Closing again here is needed because the InternalClose inside the try block is
				// skipped once an exception is thrown; every Boolean wrapper below repeats this.
				InternalClose();
				ErrorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				return false;
			}
			return retValue;
		}
		public bool GetLogConfiguration(byte LoggerType,
			out byte dueDateFormat1, out ushort dueDate1, out byte dueDateFormat2, out ushort dueDate2, out byte maxIntervalRecordsFormat, out byte maxIntervalRecords, out byte intervalFormat,
			out byte interval, out ushort depth, out List<UInt16> arrRegisterIds, out String errorMessage, out String StackTraceIfError)
		{
			// Defaults are assigned up front because the catch block returns early and C# requires
			// every out parameter to be assigned on that path.
			dueDateFormat1 = 0; dueDate1 = 0; dueDateFormat2 = 0; dueDate2 = 0; maxIntervalRecordsFormat = 0; maxIntervalRecords = 0; intervalFormat = 0; interval = 0; depth = 0; arrRegisterIds = new List<ushort>();
			bool retValue = false;
			try
			{
				Open();
				Status ret = this._logCommands.GetLogConfiguration(LoggerType, out dueDateFormat1, out dueDate1, out dueDateFormat2, out dueDate2, out maxIntervalRecordsFormat, out maxIntervalRecords, out intervalFormat, out interval, out depth, out arrRegisterIds);
				retValue = this.HandleStatus("GetLogConfiguration", ret, out errorMessage, out StackTraceIfError);
				InternalClose();
			}
			catch (Exception ex)
			{
				InternalClose();
				errorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				return false;
			}
			return retValue;
		}
		/// <summary>
		/// Reads numberOfEntriesToRead log entries starting at the absolute log id fromLogID. It
		/// returns them as nested register lists, together with the first id in the response, the
		/// latest id in the logger and an info word.
		/// </summary>
		public bool GetLogIdPastAbs(byte loggerType, List<UInt16> arrRegisterIds, uint fromLogID, ushort numberOfEntriesToRead, out List<List<KmpRegister>> arrArrRegisters,
			out uint firstLogIDInResponse, out uint latestLogIDInLogger, out ushort info, out String errorMessage, out String StackTraceIfError)
		{
			arrArrRegisters = new List<List<KmpRegister>>();
			firstLogIDInResponse = 0; latestLogIDInLogger = 0; info=0;
			bool retValue = false;
			try
			{
				Open();
				Status ret = _logCommands.GetLogIdPastAbs(loggerType, arrRegisterIds, fromLogID, numberOfEntriesToRead, out arrArrRegisters, out firstLogIDInResponse, out latestLogIDInLogger, out info);
				retValue = HandleStatus("GetLogIdPastAbs", ret, out errorMessage, out StackTraceIfError);
				InternalClose();
			}
			catch (Exception ex)
			{
				InternalClose();
				errorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				return false;
			}
			return retValue;
		}

		/// <summary>
		/// Same shape as GetLogIdPastAbs, but the start point is logEntryOffset and the request
		/// goes through GetLogLastEntryPastAbs instead of an absolute log id.
		/// </summary>
		public bool GetLogLastEntryPastAbs(byte loggerType, List<UInt16> arrRegisterIds, ushort logEntryOffset, ushort numberOfEntriesToRead, out List<List<KmpRegister>> arrArrRegisters, out uint firstLogIDInResponse, out uint latestLogIDInLogger, out ushort info, out String errorMessage, out String StackTraceIfError)
		{
			arrArrRegisters = new List<List<KmpRegister>>();
			firstLogIDInResponse = 0; latestLogIDInLogger = 0; info = 0;
			bool retValue = false;
			try
			{
				Open();
				Status ret = _logCommands.GetLogLastEntryPastAbs(loggerType, arrRegisterIds, logEntryOffset, numberOfEntriesToRead, out arrArrRegisters, out firstLogIDInResponse, out latestLogIDInLogger, out info);
				retValue = HandleStatus("GetLogLastEntryPastAbs", ret, out errorMessage, out StackTraceIfError);
				InternalClose();
			}
			catch (Exception ex)
			{
				InternalClose();
				errorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				return false;
			}
			return retValue;
		}

		/// <summary>
		/// Reads several registers in one GetRegister request and splits the raw reply into
		/// KmpRegister objects only when HandleStatus reports success; on failure arrRegisters
		/// stays empty.
		/// </summary>
		public bool GetData(List<ushort> arrRegisterIds, out List<KmpRegister> arrRegisters, out String errorMessage, out String StackTraceIfError)
		{
			var retValue = false;
			arrRegisters = new List<KmpRegister>();
			try
			{
				this.Open();
				var registerData = new List<Byte>();
				Status ret = this._generalKmpCommands.GetRegister(arrRegisterIds, registerData);
				retValue = this.HandleStatus("GetData", ret, out errorMessage, out StackTraceIfError);
				if (retValue)
				{
					var index = 0;
					while (index < registerData.Count)
					{
						var r = KmpExtentions.ToRegister(registerData, index);
						arrRegisters.Add(r);
						// Each entry spans its value length plus 5 more bytes, so a register with
						// a 4-byte value moves index from 0 to 9, where ToRegister parses the next
						// entry.
						index += r.RegisterValue.Count + 5;
					}
				}
				this.InternalClose();
			}
			catch (Exception ex)
			{
				InternalClose();
				errorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				return false;
			}
			return retValue;
		}

		/// <summary>
		/// Calls the helper with the fixed arguments 0, 0 and 12, then returns the two raw time
		/// stamps converted to DateTime.
		/// </summary>
		public bool GetHistogramValues(out byte Profile, out byte Status, out DateTime StartTime, out DateTime LastUpdateTime, out List<KmpRegister> HistogramValues, out string errorMessage, out string StackTraceIfError)
		{
			Profile = 0; Status = 0; StartTime = new DateTime(); LastUpdateTime = new DateTime(); HistogramValues = new List<KmpRegister>();
			bool retValue = false;
			try
			{
				Open();
				uint startTime, lastUpdateTime;
				var ret = _logCommands.GetHistogramValues((byte)0, (byte)0, (byte)12, out Profile, out Status, out startTime, out lastUpdateTime, out HistogramValues);
				retValue = HandleStatus("GetHistogramValues", ret, out errorMessage, out StackTraceIfError);
				// Each raw time stamp is a count of seconds added to a fixed base DateTime, so
				// 86400 lands one day after that base. This conversion runs whether or not
				// HandleStatus reported success.
				StartTime = new DateTime(2000, 1, 1).AddSeconds(startTime);
				LastUpdateTime = new DateTime(2000, 1, 1).AddSeconds(lastUpdateTime);
				InternalClose();
			}
			catch (Exception ex)
			{
				InternalClose();
				errorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				return false;
			}
			return retValue;
		}
		/// <summary>
		/// Same pattern as GetHistogramValues, but with 13 as the third fixed argument and no time
		/// stamps; the limits come back as registers in HistogramValues.
		/// </summary>
		public bool GetHistogramLimits(out byte Profile, out byte Status, out List<KmpRegister> HistogramValues, out string errorMessage, out string StackTraceIfError)
		{
			Profile = 0; Status = 0; HistogramValues = new List<KmpRegister>();
			bool retValue = false;
			try
			{
				Open();
				var ret = _logCommands.GetHistogramLimits((byte)0, (byte)0, (byte)13, out Profile, out Status, out HistogramValues);
				retValue = HandleStatus("GetHistogramLimits", ret, out errorMessage, out StackTraceIfError);
				InternalClose();
			}
			catch (Exception ex)
			{
				InternalClose();
				errorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				return false;
			}
			return retValue;
		}

		/// <summary>
		/// Calls ClrHistogram with argument 0 and reports only success or failure.
		/// </summary>
		public bool ClrHistogram(out string errorMessage, out string StackTraceIfError)
		{
			bool retValue = false;
			try
			{
				Open();
				Status ret = _logCommands.ClrHistogram(0);
				retValue = HandleStatus("ClrHistogram", ret, out errorMessage, out StackTraceIfError);
				InternalClose();
			}
			catch (Exception ex)
			{
				InternalClose();
				errorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				return false;
			}
			return retValue;
		}

		/// <summary>
		/// Reads the type bytes through the GetType overload with three out parameters and turns
		/// the first four into a number. With fewer than four bytes, TypeNo stays 0 while the
		/// method still returns true. The catch leaves StackTraceIfError as the empty string.
		/// </summary>
		public Boolean GetModuleType(out UInt32 TypeNo, out String ErrorMessage, out String StackTraceIfError)
		{
			TypeNo = 0;
			ErrorMessage = "";
			StackTraceIfError = "";
			bool retValue = false;
			try
			{
				List<Byte> str;
				retValue = GetType(out str, out ErrorMessage, out StackTraceIfError);
				if (retValue)
				{
					if (str.Count >= 4)
					{
						var tmp = new List<Byte> { str[0], str[1], str[2], str[3] };
						// Reversing before BitConverter on a little-endian host makes the first
						// received byte the most significant, so bytes 01 02 03 04 give
						// 0x01020304.
						tmp.Reverse();
						TypeNo = BitConverter.ToUInt32(tmp.ToArray(), 0);
					}
				}
			}
			catch (Exception ex) { ErrorMessage = ex.Message; retValue = false; }
			return retValue;
		}
		/// <summary>
		/// Each module identifier has two overloads: this one catches exceptions and returns false
		/// with the message and stack trace, and the void one beneath it lets exceptions propagate.
		/// Both convert the register with ConvertToDecimal and cast the result to UInt32.
		/// </summary>
		public Boolean GetModuleConfigNo(out UInt32 ConfigNo, out String ErrorMessage, out String StackTraceIfError)
		{ ErrorMessage = ""; StackTraceIfError = ""; ConfigNo = 0; try { KmpRegister reg; GetRegister(flowIQx2xxRegisters.RID_ModuleConfigNo, out reg); ConfigNo = (UInt32)KmpRegisterConversion.ConvertToDecimal(reg); } catch (Exception ex) { ErrorMessage = ex.Message; StackTraceIfError = ex.StackTrace; return false; } return true; }
		//uint32
		public void GetModuleConfigNo(out UInt32 ConfigNo)
		{ KmpRegister reg; GetRegister(flowIQx2xxRegisters.RID_ModuleConfigNo, out reg); ConfigNo = (UInt32)KmpRegisterConversion.ConvertToDecimal(reg); }
		/// <summary>
		/// Same pattern as GetModuleConfigNo, reading RID_InternalNo.
		/// </summary>
		public Boolean GetModuleInternalNo(out UInt32 InternalNo, out String ErrorMessage, out String StackTraceIfError)
		{ ErrorMessage = ""; StackTraceIfError = ""; InternalNo = 0; try { KmpRegister reg; GetRegister(flowIQx2xxRegisters.RID_InternalNo, out reg); InternalNo = (UInt32)KmpRegisterConversion.ConvertToDecimal(reg); } catch (Exception ex) { ErrorMessage = ex.Message; StackTraceIfError = ex.StackTrace; return false; } return true; }
		//uint32
		public void GetModuleInternalNo(out UInt32 InternalNo)
		{ KmpRegister reg; GetRegister(flowIQx2xxRegisters.RID_InternalNo, out reg); InternalNo = (UInt32)KmpRegisterConversion.ConvertToDecimal(reg); }
		/// <summary>
		/// Same pattern as GetModuleConfigNo, reading RID_SWRevision.
		/// </summary>
		public Boolean GetModuleSWID(out UInt32 softwareId, out String ErrorMessage, out String StackTraceIfError)
		{ ErrorMessage = ""; StackTraceIfError = ""; softwareId = 0; try { KmpRegister reg; GetRegister(flowIQx2xxRegisters.RID_SWRevision, out reg); softwareId = (UInt32)KmpRegisterConversion.ConvertToDecimal(reg); } catch (Exception ex) { ErrorMessage = ex.Message; StackTraceIfError = ex.StackTrace; return false; } return true; }
		//uint32
		public void GetModuleSWID(out UInt32 softwareId)
		{ KmpRegister reg; GetRegister(flowIQx2xxRegisters.RID_SWRevision, out reg); softwareId = (UInt32)KmpRegisterConversion.ConvertToDecimal(reg); }
		/// <summary>
		/// Same pattern as GetModuleConfigNo, reading RID_SerialNo.
		/// </summary>
		public Boolean GetModuleSerialNo(out UInt32 SerialNo, out String ErrorMessage, out String StackTraceIfError)
		{ ErrorMessage = ""; StackTraceIfError = ""; SerialNo = 0; try { KmpRegister reg; GetRegister(flowIQx2xxRegisters.RID_SerialNo, out reg); SerialNo = (UInt32)KmpRegisterConversion.ConvertToDecimal(reg); } catch (Exception ex) { ErrorMessage = ex.Message; StackTraceIfError = ex.StackTrace; return false; } return true; }
		//uint32
		public void GetModuleSerialNo(out UInt32 SerialNo)
		{ KmpRegister reg; GetRegister(flowIQx2xxRegisters.RID_SerialNo, out reg); SerialNo = (UInt32)KmpRegisterConversion.ConvertToDecimal(reg); }

		/// <summary>
		/// Sends the prepare step of a file transfer for the given session, file type, size and
		/// block size. If an exception is thrown, statusFilePrepareDownload is set to 0xFF so the
		/// caller still receives a defined status byte.
		/// </summary>
		public Boolean FilePrepareDownload(UInt32 sessionId, UInt32 partyId, byte filetype, UInt32 fileSize, UInt16 blockSize, out byte statusFilePrepareDownload, out String ErrorMessage, out String StackTraceIfError)
		{
			var retValue = false;
			try
			{
				Open();
				Status ret = _fileDownloadKmp.FilePrepareDownload(sessionId, partyId, filetype,
					fileSize, blockSize, out statusFilePrepareDownload);
				retValue = HandleStatus("FilePrepareDownload", ret, out ErrorMessage, out StackTraceIfError);
				InternalClose();
			}
			catch (Exception ex)
			{
				InternalClose();
				ErrorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				statusFilePrepareDownload = 0xFF;
				return false;
			}
			return retValue;
		}
		/// <summary>
		/// Void counterpart of the method above: the status goes to HandleStatus with no catch, so
		/// exceptions reach the caller and no 0xFF status is set.
		/// </summary>
		public void FilePrepareDownload(UInt32 sessionId, UInt32 partyId, byte filetype, UInt32 fileSize, UInt16 blockSize, out byte statusFilePrepareDownload)
		{
			Open();
			Status ret = _fileDownloadKmp.FilePrepareDownload(sessionId, partyId, filetype,
				fileSize, blockSize, out statusFilePrepareDownload);
			HandleStatus("FilePrepareDownload", ret);
			InternalClose();
		}

		/// <summary>
		/// Sends one block of filedata, identified by blockId, within the session. The same 0xFF
		/// status is used when an exception is thrown.
		/// </summary>
		public Boolean FileWrite(UInt32 sessionId, UInt16 blockId, List<Byte> filedata, out byte statusFileWrite, out String ErrorMessage, out String StackTraceIfError)
		{
			var retValue = false;
			try
			{
				Open();
				Status ret = _fileDownloadKmp.FileWrite(sessionId, blockId, filedata, out statusFileWrite);
				retValue = HandleStatus("FileWrite", ret, out ErrorMessage, out StackTraceIfError);
				InternalClose();
			}
			catch (Exception ex)
			{
				InternalClose();
				Thread.Sleep(100); // There could have occoured some unexpected traffic. This pause allows other communication to finintsh.
				ErrorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				statusFileWrite = 0xFF;
				return false;
			}
			return retValue;
		}
		public void FileWrite(UInt32 sessionId, UInt16 blockId, List<Byte> filedata, out byte statusFileWrite)
		{
			Open();
			Status ret = _fileDownloadKmp.FileWrite(sessionId, blockId, filedata, out statusFileWrite);
			HandleStatus("FileWrite", ret);
			InternalClose();
		}

		/// <summary>
		/// Sends a verify request for the session with missingBlocks passed to the helper as given,
		/// and returns a status and totalMissing. If an exception is thrown, both outs are set to
		/// all-ones values, 0xFF and 0xFFFF.
		/// </summary>
		public Boolean VerifyData(UInt32 sessionId, List<UInt16> missingBlocks, out byte statusVerifyData, out UInt16 totalMissing, out String ErrorMessage, out String StackTraceIfError)
		{
			bool retValue = false;
			try
			{
				Open();
				Status ret = _fileDownloadKmp.VerifyData(sessionId, missingBlocks, out statusVerifyData, out totalMissing);
				retValue = HandleStatus("VerifyData", ret, out ErrorMessage, out StackTraceIfError);
				InternalClose();
			}
			catch (Exception ex)
			{
				InternalClose();
				ErrorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				statusVerifyData = 0xFF;
				totalMissing = 0xFFFF;
				return false;
			}
			return retValue;
		}
		public void VerifyData(UInt32 sessionId, List<UInt16> missingBlocks, out byte statusVerifyData, out UInt16 totalMissing)
		{
			Open();
			Status ret = _fileDownloadKmp.VerifyData(sessionId, missingBlocks, out statusVerifyData, out totalMissing);
			HandleStatus("VerifyData", ret);
			InternalClose();
		}

		/// <summary>
		/// Sends ExecuteProgramming with an empty extra-data list, so only sessionId, partyId and
		/// filetype carry information.
		/// </summary>
		public Boolean FileExecute(UInt32 sessionId, UInt32 partyId, byte filetype, out byte statusFileExecute, out String ErrorMessage, out String StackTraceIfError)
		{
			var retValue = false;
			try
			{
				Open();

				Status ret = _fileDownloadKmp.ExecuteProgramming(sessionId, partyId, filetype, new List<byte>(), out statusFileExecute);
				retValue = this.HandleStatus("FileExecute", ret, out ErrorMessage, out StackTraceIfError);
				InternalClose();
			}
			catch (Exception ex)
			{
				InternalClose();
				ErrorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				statusFileExecute = 0xFF;
				return false;
			}
			return retValue;
		}
		public void FileExecute(UInt32 sessionId, UInt32 partyId, byte filetype, out byte statusFileExecute)
		{
			Open();
			Status ret = _fileDownloadKmp.ExecuteProgramming(sessionId, partyId, filetype, new List<byte>(), out statusFileExecute);
			HandleStatus("FileExecute", ret);
			InternalClose();
		}


		/// <summary>
		/// Sends DownloadAbort for the session, with the same error handling and 0xFF status as the
		/// other transfer wrappers.
		/// </summary>
		public Boolean FileDownloadAbort(UInt32 sessionId, out byte statusFileDownloadAbort, out String ErrorMessage, out String StackTraceIfError)
		{
			var retValue = false;
			try
			{
				this.Open();
				Status ret = this._fileDownloadKmp.DownloadAbort(sessionId, out statusFileDownloadAbort);
				retValue = this.HandleStatus("FileDownloadAbort", ret, out ErrorMessage, out StackTraceIfError);
				InternalClose();
			}
			catch (Exception ex)
			{
				InternalClose();
				ErrorMessage = ex.Message;
				StackTraceIfError = ex.StackTrace;
				statusFileDownloadAbort = 0xFF;
				return false;
			}
			return retValue;
		}
		public void FileDownloadAbort(UInt32 sessionId, out byte statusFileDownloadAbort)
		{
			this.Open();
			Status ret = this._fileDownloadKmp.DownloadAbort(sessionId, out statusFileDownloadAbort);
			this.HandleStatus("FileDownloadAbort", ret);
			InternalClose();
		}

	}
}
