/*
 * Wraps meter commands sent over a serial link. Most public methods open the port, send a request
 * through one of three command helpers that share _kmpCommunication, close the port, and turn the
 * returned status into either a KeystoneException or a false result with error text. Nearly every
 * operation comes in a pair: a throwing form, and a form that reports through errorMessage and a
 * stack-trace out parameter. Register reads parse a packed byte reply into KmpRegister objects.
 * The UpdateRegister methods read a register, replace its value and write it back within one open
 * session. When enabled, each acknowledged frame is appended as hex to two text files.
 */
using Keystone.Protocol.Apl;
using Keystone.Ports;
using Keystone.Utilities.Log;
using Keystone.Utilities.Registers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.IO;
using Keystone.Protocol;

namespace Keystone
{
    public class KeystoneBaseModule : KeystoneBase
    {
        /// <summary>
        /// These command helpers are each built around the same communication object, and every
        /// meter request below goes through one of them.
        /// </summary>
        protected GeneralKmpCommands _generalKmpCommands;
        protected ProductionKmpCommands _prodKmpCommands;
        protected VerificationKmpCommands _verifKmpCommands;

        public KeystoneBaseModule(string port, int BaudRate, uint Retries, int timeout, INativeSerial nativeSerial, StopBits stopbits = Ports.StopBits.One, Func<Type, ILog> type = null)
            : base(port, BaudRate, Retries, timeout, nativeSerial, stopbits, type)
        {
			_generalKmpCommands = new GeneralKmpCommands (_kmpCommunication);
			_prodKmpCommands = new ProductionKmpCommands (_kmpCommunication);
			_verifKmpCommands = new VerificationKmpCommands(_kmpCommunication);
            // PackIt logging stays off until SetPackItEnabled supplies both file paths.
            _packItEnabled = false;
        }

        /// <summary>
        /// This does the same setup as the constructor above, with the stop bits fixed at one.
        /// </summary>
        public KeystoneBaseModule(string port, int BaudRate, uint Retries, int timeout, INativeSerial nativeSerial, Func<Type, ILog> type = null)
            : base(port, BaudRate, Retries, timeout, nativeSerial, StopBits.One, type)
        {
            _generalKmpCommands = new GeneralKmpCommands(_kmpCommunication);
            _prodKmpCommands = new ProductionKmpCommands(_kmpCommunication);
            _verifKmpCommands = new VerificationKmpCommands(_kmpCommunication);
            _packItEnabled = false;
        }

		//Internal function for unitTest only
		//It allows the test class to "inject" communication instance
		internal KeystoneBaseModule(ICommunication icom)
			: base(icom)
		{
			// The field is set before the helpers are built because each helper is handed the
			// object at construction. Building them first would bind them to whatever the base
			// constructor left in the field.
			_kmpCommunication = icom;
			_generalKmpCommands = new GeneralKmpCommands (_kmpCommunication);
			_prodKmpCommands = new ProductionKmpCommands (_kmpCommunication);
			_verifKmpCommands = new VerificationKmpCommands(_kmpCommunication);
            _packItEnabled = false;
        }

        /// <summary>
        /// This is the throwing status check. CallerMemberName fills in method with the calling
        /// member's name when the caller omits it.
        /// </summary>
        protected void HandleStatus(Protocol.Status status, [CallerMemberName]string method = "Name not found")
        {
            // Logging runs before the failure check, but PackIt itself ignores frames that were
            // not acknowledged.
            if(_packItEnabled)
                PackIt(status);
            if (status != Protocol.Status.Ack)
            {
                // The exception carries the frame error text, the span from e.Outgoing to
                // e.Incoming, and the failing status. The port is closed before the throw, so a
                // caller catching it is not left with an open session.
                var e = _kmpCommunication.LastError;
                InternalClose();
                throw new KeystoneException("There was a communication error: " + method + " failed because: " + e.FrameError.ToString(),
                        e.Incoming - e.Outgoing, e.Status);
            }
        }

        /// <summary>
        /// This works like the check above but takes the method name explicitly. The wrappers pass
        /// fixed names, and that name is the one shown in the exception message.
        /// </summary>
        protected void HandleStatus(string method, Protocol.Status status)
        {
            if (_packItEnabled)
                PackIt(status);
            if (status != Protocol.Status.Ack)
            {                
                var e = _kmpCommunication.LastError;
                InternalClose();
                throw new KeystoneException("There was a communication error: " + method + " failed because: " + e.FrameError.ToString(),
                e.Incoming - e.Outgoing, e.Status);
            }
        }

        /// <summary>
        /// This is the non-throwing form. It runs the throwing check and turns any exception into
        /// false plus its message and stack trace. Both strings are empty on success, and on
        /// failure the throwing check has already closed the port.
        /// </summary>
        protected bool HandleStatus(string method, Protocol.Status status, out string ErrorMessage, out string StackTraceIfError)
        {
            ErrorMessage = "";
            StackTraceIfError = "";
            try
            {
                HandleStatus(method, status);
                return true;
            }
            catch(Exception e)
            {
                ErrorMessage = e.Message;
                StackTraceIfError = e.StackTrace;
                return false;
            }
        }

        /// <summary>
        /// These fields are set only by SetPackItEnabled in this class. The two paths are appended
        /// to on every acknowledged status check.
        /// </summary>
        bool _packItEnabled;
        string _commandPath;
        string _stuffPath;
        /// <summary>
        /// The paths are not checked here. A bad path surfaces later as an I/O exception inside
        /// PackIt during a status check, and in the non-throwing forms that becomes a false result
        /// even for an acknowledged command.
        /// </summary>
        public void SetPackItEnabled(string commandPath, string stuffPath)
        {
            _commandPath = commandPath;
            _stuffPath = stuffPath;
            _packItEnabled = true;
        }

        /// <summary>
        /// PackIt appends two hex lines per acknowledged frame: the stuffed request as sent, and
        /// the request with its first byte and last two bytes removed.
        /// </summary>
        protected void PackIt(Protocol.Status status)
        {
            if (status != Protocol.Status.Ack)
                return;

            var lastframe = _kmpCommunication.LastFrame;
            string stuffLine = BitConverter.ToString(lastframe.StuffedRequest.ToArray()).Replace("-", string.Empty);
            // For example, a 10-byte request keeps bytes 1 to 7 through GetRange(1, 7).
            // BitConverter.ToString produces text like "01-3F", and removing the dashes gives
            // "013F". A request shorter than 3 bytes makes the count negative, and GetRange
            // throws.
            string command = BitConverter.ToString(lastframe.Request.GetRange(1,lastframe.Request.Count - 3).ToArray()).Replace("-", string.Empty);

            // Each file is opened in append mode and closed again for every frame, so lines
            // accumulate across calls.
            using (StreamWriter outputFile = new StreamWriter(_commandPath, true))
            {
                outputFile.AutoFlush = true;
                outputFile.WriteLine(command);
            }

            using (StreamWriter outputFile = new StreamWriter(_stuffPath, true))
            {
                outputFile.AutoFlush = true;
                outputFile.WriteLine(stuffLine);
            }         
        }


        /// <summary>
        /// This shows the query pattern the wrappers below follow: a fresh output list, open, one
        /// helper call, close, then status handling. The list holds whatever the helper added.
        /// </summary>
        public void GetType(out List<byte> typeNo)
        {
            typeNo = new List<byte>();

            Open ();
            var status = _generalKmpCommands.GetType (typeNo);
            InternalClose ();

            HandleStatus ("GetType", status);
        }

        /// <summary>
        /// This is the non-throwing counterpart: the same exchange, with failures reported as false
        /// plus message and stack trace instead of an exception.
        /// </summary>
        public bool GetType(out List<byte> typeNo, out string errorMessage, out string StackTraceIfError)
        {
            typeNo = new List<byte>();

            Open();
            var status = _generalKmpCommands.GetType(typeNo);
            InternalClose();

            return HandleStatus("GetType", status, out errorMessage, out StackTraceIfError);
        }

        public void GetSerialNo(out List<byte> serialNo)
        {
            serialNo = new List<byte>();

            Open ();
            var status = _generalKmpCommands.GetSerialNumber (serialNo);
            InternalClose ();

            HandleStatus ("GetSerialNo", status);
        }

        public bool GetSerialNo(out List<byte> serialNo, out string errorMessage, out string StackTraceIfError)
        {
            serialNo = new List<byte>();

            Open();
            var status = _generalKmpCommands.GetSerialNumber(serialNo);
            InternalClose();

            return HandleStatus("GetSerialNo", status, out errorMessage, out StackTraceIfError);
        }

        /// <summary>
        /// The flow-signal values come from the verification helper and are written straight into
        /// the out parameters, with no list allocated here.
        /// </summary>
        public void GetFlowSignalCondition(out byte numberOfUnits, out byte gain, out ushort maxForward, out ushort maxReverse, out decimal absoluteTime)
        {
            Open();
            var status = _verifKmpCommands.GetFlowSignalCondition(out numberOfUnits, out gain, out maxForward, out maxReverse, out absoluteTime);
            InternalClose();

            HandleStatus("GetFlowSignalCondition", status);
        }

        /// <summary>
        /// This non-throwing form closes the port before the status is handled, like the throwing
        /// form.
        /// </summary>
        public bool GetFlowSignalCondition(out byte numberOfUnits, out byte gain, out ushort maxForward, out ushort maxReverse, out decimal absoluteTime, out string errorMessage, out string stackTraceIfError)
        {
            Open();
            var status = _verifKmpCommands.GetFlowSignalCondition(out numberOfUnits, out gain, out maxForward, out maxReverse, out absoluteTime);
            InternalClose();

            return HandleStatus("GetFlowSignalCondition", status, out errorMessage, out stackTraceIfError);
            
        }

        /// <summary>
        /// The password and 16-bit start address are forwarded unchanged to the general helper
        /// together with the data.
        /// </summary>
        public void WriteEeprom( ushort password, ushort startAddress, List<byte> data) {
			Open ();
			var status = _generalKmpCommands.WriteEeprom (password, startAddress, data);
			InternalClose ();

			HandleStatus ("WriteEeprom", status);
		}

        public bool WriteEeprom(ushort password, ushort startAddress, List<byte> data, out string errorMessage, out string StackTraceIfError)
        {
            Open();
            var status = _generalKmpCommands.WriteEeprom(password, startAddress, data);
            InternalClose();

            return HandleStatus("WriteEeprom", status, out errorMessage, out StackTraceIfError);
        }

        /// <summary>
        /// This form differs from WriteEeprom only in taking a 32-bit start address.
        /// </summary>
        public void WriteEepromExtended(ushort password, uint startAddress, List<byte> data)
        {
            Open();
            var status = _generalKmpCommands.WriteEepromExtended(password, startAddress, data);
            InternalClose();

            HandleStatus("WriteEeprom", status);
        }

        public bool WriteEepromExtended(ushort password, uint startAddress, List<byte> data, out string errorMessage, out string StackTraceIfError)
        {
            Open();
            var status = _generalKmpCommands.WriteEepromExtended(password, startAddress, data);
            InternalClose();

            return HandleStatus("WriteEeprom", status, out errorMessage, out StackTraceIfError);
        }

        /// <summary>
        /// numberOfBytes is a byte, so a single request asks for at most 255 bytes.
        /// </summary>
        public void ReadEeprom( ushort startAddress, byte numberOfBytes, out List<byte> eepromEntries) {
			eepromEntries = new List<byte> ();

			Open ();
			var status = _generalKmpCommands.ReadEeprom (startAddress, numberOfBytes, eepromEntries);
			InternalClose ();

			HandleStatus ("ReadEeprom", status);
		}

        public bool ReadEeprom(ushort startAddress, byte numberOfBytes, out List<byte> eepromEntries, out string errorMessage, out string StackTraceIfError)
        {
            eepromEntries = new List<byte>();

            Open();
            var status = _generalKmpCommands.ReadEeprom(startAddress, numberOfBytes, eepromEntries);
            InternalClose();

            return HandleStatus("ReadEeprom", status, out errorMessage, out StackTraceIfError);
        }

        /// <summary>
        /// This works the same way as ReadEeprom, but with a 32-bit start address.
        /// </summary>
        public void ReadEepromExtended(uint startAddress, byte numberOfBytes, out List<byte> eepromEntries)
        {
            eepromEntries = new List<byte>();

            Open();
            var status = _generalKmpCommands.ReadEepromExtended(startAddress, numberOfBytes, eepromEntries);
            InternalClose();

            HandleStatus("ReadEeprom", status);
        }

        public bool ReadEepromExtended(uint startAddress, byte numberOfBytes, out List<byte> eepromEntries, out string errorMessage, out string StackTraceIfError)
        {
            eepromEntries = new List<byte>();

            Open();
            var status = _generalKmpCommands.ReadEepromExtended(startAddress, numberOfBytes, eepromEntries);
            InternalClose();

            return HandleStatus("ReadEeprom", status, out errorMessage, out StackTraceIfError);
        }

        public bool WriteFlash(ushort password, uint startAddress, List<byte> data, out string errorMessage, out string StackTraceIfError)
        {
            Open();
            var status = _generalKmpCommands.WriteFlash(password, startAddress, data);
            InternalClose();

            return HandleStatus("WriteEeprom", status, out errorMessage, out StackTraceIfError);
        }

        public void WriteFlash(ushort password, uint startAddress, List<byte> data)
        {
            Open();
            var status = _generalKmpCommands.WriteFlash(password, startAddress, data);
            InternalClose();

            HandleStatus("WriteEeprom", status);
        }

        /// <summary>
        /// This fills eepromEntries through the helper's ReadFlash, from a 32-bit start address and
        /// with up to 255 bytes per request.
        /// </summary>
        public void ReadFlash(uint startAddress, byte numberOfBytes, out List<byte> eepromEntries)
        {
            eepromEntries = new List<byte>();

            Open();
            var status = _generalKmpCommands.ReadFlash(startAddress, numberOfBytes, eepromEntries);
            InternalClose();

            HandleStatus("ReadEeprom", status);
        }

        public bool ReadFlash(uint startAddress, byte numberOfBytes, out List<byte> eepromEntries, out string errorMessage, out string StackTraceIfError)
        {
            eepromEntries = new List<byte>();

            Open();
            var status = _generalKmpCommands.ReadFlash(startAddress, numberOfBytes, eepromEntries);
            InternalClose();

            return HandleStatus("ReadEeprom", status, out errorMessage, out StackTraceIfError);
        }

        /// <summary>
        /// RAM reads use 16-bit addresses and need no password, unlike WriteRam below.
        /// </summary>
        public void ReadRam( ushort startAddress, byte numberOfBytes, out List<byte> ramEntries) {
			ramEntries = new List<byte> ();

			Open ();
			var status = _generalKmpCommands.ReadRam (startAddress, numberOfBytes, ramEntries);
			InternalClose ();

			HandleStatus ("ReadRam", status);
		}

        public bool ReadRam(ushort startAddress, byte numberOfBytes, out List<byte> ramEntries, out string errorMessage, out string StackTraceIfError)
        {
            ramEntries = new List<byte>();

            Open();
            var status = _generalKmpCommands.ReadRam(startAddress, numberOfBytes, ramEntries);
            InternalClose();

            return HandleStatus("ReadRam", status, out errorMessage, out StackTraceIfError);
        }

        /// <summary>
        /// The RAM write sends the password with a 16-bit start address, and the port is closed
        /// before the status is checked.
        /// </summary>
        public void WriteRam(ushort password, ushort startAddress, List<byte> ramEntries) {			
			Open ();
			var status = _generalKmpCommands.WriteRam (password, startAddress, ramEntries);
			InternalClose ();

			HandleStatus ("WriteRam", status);
		}

        public bool WriteRam(ushort password, ushort startAddress, List<byte> ramEntries, out string errorMessage, out string StackTraceIfError)
        {
            Open();
            var status = _generalKmpCommands.WriteRam(password, startAddress, ramEntries);
            InternalClose();

            return HandleStatus("WriteRam", status, out errorMessage, out StackTraceIfError);
        }

        /// <summary>
        /// Test data goes through the general helper with a password and a 16-bit start address,
        /// following the same open, call, close, check order.
        /// </summary>
        public void WriteTestData(ushort password, ushort startAddress, List<byte> TestDataEntries)
        {
            Open();
            var status = _generalKmpCommands.WriteTestData(password, startAddress, TestDataEntries);
            InternalClose();

            HandleStatus("WriteTestData", status);
        }

        public bool WriteTestData(ushort password, ushort startAddress, List<byte> TestDataEntries, out string errorMessage, out string StackTraceIfError)
        {
            Open();
            var status = _generalKmpCommands.WriteTestData(password, startAddress, TestDataEntries);
            InternalClose();

            return HandleStatus("WriteTestData", status, out errorMessage, out StackTraceIfError);
        }

        /// <summary>
        /// Unlike the read wrappers, this checks the status while the port is still open. On
        /// failure HandleStatus closes the port before throwing, and on success InternalClose runs
        /// afterwards.
        /// </summary>
        public void Reset( ushort password) {
			Open ();
			var status = _generalKmpCommands.Reset (password);
			HandleStatus ("Reset", status);
			InternalClose ();
		}

        /// <summary>
        /// The non-throwing Reset closes first and then checks, so the port is closed on both
        /// outcomes before it returns.
        /// </summary>
        public bool Reset(ushort password, out string errorMessage, out string StackTraceIfError)
        {
            Open();
            var status = _generalKmpCommands.Reset(password);
            InternalClose();

            return HandleStatus("Reset", status, out errorMessage, out StackTraceIfError);
        }

        /// <summary>
        /// date and time are passed through as raw 32-bit values, and their encoding is up to the
        /// helper.
        /// </summary>
        public void SetClock( uint date, uint time) {
			Open ();
			var status = _generalKmpCommands.SetClock (date, time);
			HandleStatus ("SetClock", status);
			InternalClose ();
		}

        public bool SetClock(uint date, uint time, out string errorMessage, out string StackTraceIfError)
        {
            Open();
            var status = _generalKmpCommands.SetClock(date, time);
            InternalClose();

            return HandleStatus("SetClock", status, out errorMessage, out StackTraceIfError);
        }

		/// <summary>
		/// This parses a reply made of back-to-back records. Each record has the id from ToUShort
		/// at offset i, the unit at i+2, the length at i+3 and the sign/exponent at i+4, followed
		/// by length value bytes starting at i+5.
		/// </summary>
		public void GetRegister( List<ushort> registerIds, out List<KmpRegister> registers) {
			registers = new List<KmpRegister>();
			var registerBytes = new List<byte> ();

			Open ();
			Protocol.Status status = _generalKmpCommands.GetRegister (registerIds, registerBytes);
			if (status == Protocol.Status.Ack) {
				// Each step is 5 header bytes plus the value length. For example, records with
				// lengths 4 and 2 start at 0 and 9, and the loop ends at 16. A record cut short
				// makes the list indexer or GetRange throw.
				for(int i = 0; i < registerBytes.Count; i = i + 5 + registerBytes[i+3])
				{
					var register = new KmpRegister(registerBytes.ToUShort(i, true));
					register.Unit = registerBytes[i+2];
					register.Length = registerBytes [i + 3];
					register.SignExponent = registerBytes [i + 4];
					register.RegisterValue.AddRange(registerBytes.GetRange(i+5, register.Length));
					registers.Add(register);
				}
			}
			// A status other than Ack skips the parsing, and HandleStatus then closes the port and
			// throws.
			HandleStatus ("GetRegister", status);
			InternalClose ();
		}

        /// <summary>
        /// The whole exchange, including parsing, is inside the try, so a malformed reply also
        /// comes back as false with its message. The catch also calls InternalClose, which covers a
        /// failure in Open or in the helper call that happens before the first close.
        /// </summary>
        public bool GetRegister(List<ushort> registerIds, out List<KmpRegister> registers, out string errorMessage, out string StackTraceIfError)
        {
            registers = new List<KmpRegister>();
            var registerBytes = new List<byte>();
            try
            {
                Open();
                Protocol.Status status = _generalKmpCommands.GetRegister(registerIds, registerBytes);
                InternalClose();

                if (status == Protocol.Status.Ack)
                {
                    for (int i = 0; i < registerBytes.Count; i = i + 5 + registerBytes[i + 3])
                    {
                        var register = new KmpRegister(registerBytes.ToUShort(i, true));
                        register.Unit = registerBytes[i + 2];
                        register.Length = registerBytes[i + 3];
                        register.SignExponent = registerBytes[i + 4];
                        register.RegisterValue.AddRange(registerBytes.GetRange(i + 5, register.Length));
                        registers.Add(register);
                    }
                }
                return HandleStatus("GetRegister", status, out errorMessage, out StackTraceIfError);
            }
            catch (Exception e)
            {
                InternalClose();
                errorMessage = e.Message;
                StackTraceIfError = e.StackTrace;
                return false;
            }
        }

        /// <summary>
        /// This is a single-register read. The reply must hold at least 6 bytes, the 5-byte header
        /// plus one value byte; otherwise the port is closed and a KeystoneException is thrown. The
        /// header layout matches one record of the multi-register reply.
        /// </summary>
        public void GetRegister(ushort registerId, out KmpRegister register) 
        {
			var RegBytes = new List<byte>();
            register = new KmpRegister(registerId);
            Open ();
			Protocol.Status status = _generalKmpCommands.GetRegister (registerId, RegBytes);
			if (status == Protocol.Status.Ack) {
				if (RegBytes.Count < 6) {
					InternalClose();
					throw new KeystoneException("Register does not have value");
				}
				register.Unit = RegBytes [2];
				register.Length = RegBytes [3];
				register.SignExponent = RegBytes [4];
				// The value length comes from the reply header. A 6-byte reply with length 1
				// copies one byte, while a header length larger than the remaining bytes makes
				// GetRange throw.
				register.RegisterValue.AddRange(RegBytes.GetRange(5, register.Length));
			}
			HandleStatus ("GetRegister", status);
			InternalClose ();
		}

        /// <summary>
        /// For a too-short reply this form returns false with a fixed message and an empty stack
        /// trace instead of throwing.
        /// </summary>
        public bool GetRegister(ushort registerId, out KmpRegister register, out string errorMessage, out string StackTraceIfError)
        {
            var RegBytes = new List<byte>();
            register = new KmpRegister(registerId);
            Open();
            Protocol.Status status = _generalKmpCommands.GetRegister(register.RegisterId, RegBytes);
            if (status == Protocol.Status.Ack)
            {
                if (RegBytes.Count < 6)
                {
                    InternalClose();
                    errorMessage = "Register does not have value";
                    StackTraceIfError = "";
                    return false;
                }
                register.Unit = RegBytes[2];
                register.Length = RegBytes[3];
                register.SignExponent = RegBytes[4];
                register.RegisterValue.AddRange(RegBytes.GetRange(5, register.Length));
            }
            InternalClose();

            return HandleStatus("GetRegister", status, out errorMessage, out StackTraceIfError);
        }

        /// <summary>
        /// This sends the register's ToList bytes under its own RegisterId. As in Reset, the status
        /// is checked before the port is closed.
        /// </summary>
        public void PutRegister(ushort password, KmpRegister register) 
        {
            Open ();
            Protocol.Status status = _generalKmpCommands.PutRegister (password, register.RegisterId, register.ToList ());
			HandleStatus ("PutRegister", status);
			InternalClose ();
		}

        /// <summary>
        /// Any exception from Open or the helper call also becomes false. InternalClose runs after
        /// the try on every path.
        /// </summary>
        public bool PutRegister(ushort password, KmpRegister register, out string ErrorMessage, out string StackTraceIfError)
        {
            var result = true;
            ErrorMessage = "";
            StackTraceIfError = "";
            try
            {
                Open();
                Protocol.Status status = _generalKmpCommands.PutRegister(password, register.RegisterId, register.ToList());
                result = HandleStatus("PutRegister", status, out ErrorMessage, out StackTraceIfError);

            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                StackTraceIfError = e.StackTrace;
                result = false;
            }
            InternalClose();

            return result;
        }

        /// <summary>
        /// This is a read-modify-write in one open session. The current register is fetched to
        /// learn its length and header, then sent back with only the value bytes replaced. If the
        /// read is not acknowledged, HandleStatus throws before the value is touched.
        /// </summary>
        public void UpdateRegister(ushort shoPassword, ushort RegId, List<byte> Value)
        {
            var RegBytes = new List<byte>();
            Open();
            Protocol.Status status = _generalKmpCommands.GetRegister(RegId, RegBytes);
            HandleStatus("UpdateRegister", status);
            if (status == Protocol.Status.Ack)
            {
                var register = RegBytes.ToRegister(0);
                // The new value must match the existing length exactly. For a 4-byte register, a
                // 3-byte or 5-byte value is rejected with a KeystoneException.
                if (Value.Count == register.Length)
                {
                    register.RegisterValue.Clear();
                    register.RegisterValue.AddRange(Value);
                    var status2 = _generalKmpCommands.PutRegister(shoPassword, RegId, register.ToList());
                    HandleStatus("UpdateRegister", status2);
                }
                else
                    throw new KeystoneException("Value is not the size of the register");
            }
            InternalClose();
        }


        /// <summary>
        /// BitConverter.GetBytes returns the 8 bytes in host order. With BigEndian, reversing them
        /// puts the most significant byte first on a little-endian host, and the last length bytes
        /// are kept. For example, 500 with length 2 becomes 01 F4. A length above 8 makes GetRange
        /// throw.
        /// </summary>
        List<byte> ToByteArray(UInt64 Value, byte length, bool BigEndian)
        {
            List<byte> b = new List<byte>(BitConverter.GetBytes(Value));
            if (BigEndian)
            {
                b.Reverse();
                return b.GetRange(8 - length, length);
            }
            else
            {
                return b.GetRange(0, length);
            }
        }

        /// <summary>
        /// This scales a decimal into the register's fixed-point format and writes it back in the
        /// same session as the read.
        /// </summary>
        public void UpdateRegister(ushort shoPassword, ushort RegId, Decimal Value)
        {
            var RegBytes = new List<byte>();
            Open();
            Protocol.Status status = _generalKmpCommands.GetRegister(RegId, RegBytes);
            HandleStatus("UpdateRegister", status);
            if (status == Protocol.Status.Ack)
            {
                var register = RegBytes.ToRegister(0);
                // SignExponent is rebuilt from the NoDecimals() count. BitArray indexes bits from
                // the least significant, so ba[7] is 0x80 and is set for a negative value, and
                // ba[6] is 0x40 and is set when there are decimals. For example, 2 decimals and
                // -12.34 give 0xC2.
                byte[] b = new byte[] { register.NoDecimals() };
                BitArray ba = new BitArray(b);
                ba[7] = Value < 0;
                ba[6] = register.NoDecimals() > 0;
                ba.CopyTo(b, 0);
                register.SignExponent = b[0];
                // The magnitude is scaled by 10 to the power of the decimal count and converted
                // with Convert.ToUInt64, which rounds any fraction to the nearest integer, with
                // ties going to the even one. For example, 12.345 with 2 decimals becomes 1234.5
                // and then 1234.
                ulong v = Convert.ToUInt64(Math.Abs(Value) * (Decimal)(Math.Pow(10, register.NoDecimals())));
                // Shifting out the register's byte width leaves zero only when the value fits. For
                // Length 2, 1234 >> 16 is 0 and passes, while 70000 >> 16 is 1 and is rejected.
                // Length 8 is excluded because a ulong shift by 64 is taken modulo 64, which would
                // make it a shift by zero.
                if (register.Length < 8 && (v >> (8 * register.Length)) != 0)
                {
                    InternalClose();
                    throw new KeystoneException("Value is too large for the register");
                }
                var valuebytes = ToByteArray(v, register.Length, true);
                // This check always holds when Length is 8 or less, because GetRange either
                // returns exactly Length bytes or throws. A value that does not fit into Length
                // is rejected above.
                if (valuebytes.Count == register.Length)
                {
                    register.RegisterValue.Clear();
                    register.RegisterValue.AddRange(valuebytes);
                    var status2 = _generalKmpCommands.PutRegister(shoPassword, RegId, register.ToList());
                    HandleStatus("UpdateRegister", status2);
                }

            }
            InternalClose();
        }

        /// <summary>
        /// This is the non-throwing form of the decimal update. Every failure, including an
        /// oversized value or an exception while parsing the reply, ends as false with the
        /// exception's message. The port is closed after the try on every path.
        /// </summary>
        public bool UpdateRegister(ushort shoPassword, ushort RegId, Decimal Value, out string ErrorMessage, out string StackTraceIfError)
        {
            var result = true;
            ErrorMessage = "";
            StackTraceIfError = "";
            try
            {
                var RegBytes = new List<byte>();
                Open();
                Protocol.Status status = _generalKmpCommands.GetRegister(RegId, RegBytes);
                
                if (result)
                    result = HandleStatus("UpdateRegister", status, out ErrorMessage, out StackTraceIfError);                

                if (result)
                {
                    var register = RegBytes.ToRegister(0);
                    byte[] b = new byte[] { register.NoDecimals() };
                    BitArray ba = new BitArray(b);
                    ba[7] = Value < 0;
                    ba[6] = register.NoDecimals() > 0;
                    ba.CopyTo(b, 0);
                    register.SignExponent = b[0];
                    ulong v = Convert.ToUInt64(Math.Abs(Value) * (Decimal)(Math.Pow(10, register.NoDecimals())));
                    if (register.Length < 8 && (v >> (8 * register.Length)) != 0)
                        throw new KeystoneException("Value is too large for the register");
                    var valuebytes = ToByteArray(v, register.Length, true);
                    if (valuebytes.Count == register.Length)
                    {
                        register.RegisterValue.Clear();
                        register.RegisterValue.AddRange(valuebytes);
                        var status2 = _generalKmpCommands.PutRegister(shoPassword, RegId, register.ToList());

                        result = HandleStatus("UpdateRegister", status2, out ErrorMessage, out StackTraceIfError);
                    }

                }
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                StackTraceIfError = e.StackTrace;
                result = false;
            }
            InternalClose();

            return result;
        }

        //Production Commands
        public void ProductionInit() {
			// This is a production-helper command. The status is checked before the port is
			// closed, so a failure closes the port inside HandleStatus.
			Open ();
			var status = _prodKmpCommands.ProductionInit ();
			HandleStatus ("ProductionInit", status);
			InternalClose ();
		}

        public bool ProductionInit(out string errorMessage, out string StackTraceIfError)
        {
            Open();
            var status = _prodKmpCommands.ProductionInit();
            InternalClose();

            return HandleStatus("ProductionInit", status, out errorMessage, out StackTraceIfError);
        }

        /// <summary>
        /// This uses the verification helper. As in Reset, the status is checked before the port is
        /// closed.
        /// </summary>
        public void ClearSoftwareDownloadLogs()
        {
            Open();
            var status = _verifKmpCommands.ClearSWDownloadLogs();
            HandleStatus("ClearSoftwareDownloadLogs", status);
            InternalClose();
        }

        public bool ClearSoftwareDownloadLogs(out string errorMessage, out string StackTraceIfError)
        {
            Open();
            var status = _verifKmpCommands.ClearSWDownloadLogs();
            InternalClose();

            return HandleStatus("ClearSoftwareDownloadLogs", status, out errorMessage, out StackTraceIfError);
        }

        /// <summary>
        /// The three flags are packed into one byte: bit 0 is clearCalculationRests, bit 1 is
        /// clearCalculationRegisters and bit 2 is nonLegal. For example, nonLegal and
        /// clearCalculationRests alone give 0x05.
        /// </summary>
        public bool AutoIntegrate( bool nonLegal, bool clearCalculationRegisters, bool clearCalculationRests, byte noIntegrations, ushort volumen, out string errorMessage, out string StackTraceIfError) {
			var bytes = new BitArray(new bool[] { clearCalculationRests, clearCalculationRegisters, nonLegal });
				byte[] arr = new byte[1];
				 bytes.CopyTo(arr, 0);
			 Open ();

			Protocol.Status status = _prodKmpCommands.AutoIntegrate (arr[0], noIntegrations, volumen);
			 InternalClose ();
			// After the port is closed, the call blocks for 460 ms per integration plus 1500 ms; 5
			// integrations wait 3800 ms. The status is reported only after the wait, so a failed
			// request also takes the full time.
			double timeOut = (noIntegrations * 460) + 1500;
			var timer = new System.Timers.Timer (timeOut);
			// With AutoReset off, the timer disables itself after firing once, and that ends the
			// 10 ms polling loop below.
			timer.AutoReset = false;
			timer.Enabled = true;
			while (timer.Enabled)
				System.Threading.Thread.Sleep (10);

            return HandleStatus("AutoIntegrate", status, out errorMessage, out StackTraceIfError);
		}


        /// <summary>
        /// This throwing form uses the same flag packing and the same wait as the form above.
        /// </summary>
        public void AutoIntegrate(bool nonLegal, bool clearCalculationRegisters, bool clearCalculationRests, byte noIntegrations, ushort volumen)
        {
            var bytes = new BitArray(new bool[] { clearCalculationRests, clearCalculationRegisters, nonLegal });
            byte[] arr = new byte[1];
            bytes.CopyTo(arr, 0);
            Open();

            Protocol.Status status = _prodKmpCommands.AutoIntegrate(arr[0], noIntegrations, volumen);
            InternalClose();
            double timeOut = (noIntegrations * 460) + 1500;
            var timer = new System.Timers.Timer(timeOut);
            timer.AutoReset = false;
            timer.Enabled = true;
            while (timer.Enabled)
                System.Threading.Thread.Sleep(10);

            HandleStatus("AutoIntegrate", status);
        }

		/// <summary>
		/// The count sent is the sequence length cast to byte, so more than 255 bytes wraps around,
		/// with 256 sent as 0, while the full list is still passed. The sequence is enumerated
		/// twice, once for Count and once for ToList.
		/// </summary>
		public void SendDisplayTestData( ushort password, uint address, IEnumerable<byte> testBytes) {
			Open ();
			Protocol.Status status = _verifKmpCommands.WriteLCDRam (password, address, (byte)testBytes.Count(), testBytes.ToList());
            InternalClose ();

			HandleStatus ("SendDisplayTestData", status);
		}

        public bool SendDisplayTestData(ushort password, uint address, IEnumerable<byte> testBytes, out string errorMessage, out string StackTraceIfError)
        {
            Open();
            Protocol.Status status = _verifKmpCommands.WriteLCDRam(password, address, (byte)testBytes.Count(), testBytes.ToList());
            InternalClose();

            return HandleStatus("SendDisplayTestData", status, out errorMessage, out StackTraceIfError);
        }

        /// <summary>
        /// The results list is new on each call and is filled by the production helper for the
        /// given RF power level.
        /// </summary>
        public void HLCVoltageTest(byte RFPowerLevel, out List<byte> results) {
			results = new List<byte> ();
			Open ();
			Protocol.Status status = _prodKmpCommands.HLCVoltageTest(RFPowerLevel, results);
			InternalClose ();

			HandleStatus ("HLCVoltageTest", status);
		}

        public bool HLCVoltageTest(byte RFPowerLevel, out List<byte> results, out string errorMessage, out string StackTraceIfError)
        {
            results = new List<byte>();
            Open();
            Protocol.Status status = _prodKmpCommands.HLCVoltageTest(RFPowerLevel, results);
            InternalClose();

            return HandleStatus("HLCVoltageTest", status, out errorMessage, out StackTraceIfError);
        }
    }
}
