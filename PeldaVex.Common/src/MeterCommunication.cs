/*
 * Wraps a lazily created LoggerReadout so callers can read registers, EEPROM, flash, type and
 * serial data from meters by address. Every read first calls SetBasicAddress, which forwards an
 * address to the reader only when it differs from the cached one, so the cache and the reader must
 * stay in step. The reader is built once by InitPort or InitPortAsync, and the LoggerReader getter
 * calls InitPort itself on first use. Failures come back as false with error text in out strings,
 * and several wrappers also swallow exceptions and return false.
 */
using Keystone.Meters;
using Keystone.Ports;
using Keystone.Protocol.Dll;
using Keystone.Utilities.Registers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PeldaVex.Common
{
    public class MeterCommunication
    {
        /// <summary>
        /// Serial implementation handed to the reader; starts as a NullNativeSerial and is replaced
        /// by whatever the port picker returns.
        /// </summary>
        private INativeSerial _nativeSerial;
        private ComportPicker _comportPicker;

        public const string ProgramName = "LogView HCW";
        public string MeterName { get; set; } = "MeterType not set";
        private string _meterNameShort = "NotSet";

        /// <summary>
        /// Null until InitPort or InitPortAsync succeeds, then reused for every request.
        /// </summary>
        private LoggerReadout _loggerReader;
        /// <summary>
        /// Built by plain string concatenation under the machine-wide application data folder, with
        /// a backslash separator.
        /// </summary>
        public string DataDir { get; set; } = 
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
            @"\Mideno\LogView";

        private string _currentComPort = "x";
        /// <summary>
        /// Address last sent to the reader. Starting at 63 means a first request for address 63
        /// sends nothing to the reader.
        /// </summary>
        private byte _currentBasicAddress = 63;
        /// <summary>
        /// Cached by UpdateSerialNo and compared by ValidateSerialNo; empty until the first update.
        /// </summary>
        private string _currentSerialNo = "";

        public MeterCommunication(ComportPicker comportPicker)
        {
            _nativeSerial = new NullNativeSerial();
            _comportPicker = comportPicker;
        }

        public string MeterNameShort
        {
            get => _meterNameShort;
            // Strips every space, e.g. "Meter X 2" becomes "MeterX2"; a null value throws.
            set => _meterNameShort = value.Replace(" ", "");
        }

        public bool StayOpen
        {
            get => LoggerReader.StayOpen;
            // Turning it off also closes the reader at once, while turning it on opens nothing
            // here; both go through LoggerReader and so may start port initialization.
            set
            {
                LoggerReader.StayOpen = value;
                if (value == false) LoggerReader.Close();
            }
        }

        /// <summary>
        /// Builds the reader once and returns true when it exists; later calls return true without
        /// touching the port. A static implementation set on ComportPicker wins over selection;
        /// otherwise the picker chooses from the current and preferred ports, and a null serial
        /// result returns false and leaves the reader null.
        /// </summary>
        public bool InitPort()
        {
            string comPort;

            if (_loggerReader == null)
            {
                if (ComportPicker.PortImplementation.Implementation != null)
                {
                    // The three numeric arguments are the same in every reader construction in
                    // this class, so they must be changed together.
                    _loggerReader = new LoggerReadout(ComportPicker.PortImplementation.Port,
                        1200, 3, 3000, ComportPicker.PortImplementation.Implementation);
                    return true;
                }

                (string comPortString, INativeSerial nativeSerial) = _comportPicker.SelectComport(ComportPicker.CurrentPort, ComportPicker.PreferedPort);
                comPort = comPortString;
                _nativeSerial = nativeSerial;

                if (_nativeSerial == null) return false;

                _loggerReader = new LoggerReadout(comPort,
                    1200, 3, 3000, _nativeSerial);
            }

            return true;
        }
        
        /// <summary>
        /// Unlike InitPort, ignores the static ComportPicker implementation and asks the picker
        /// with fixed strings; a null serial likewise leaves the reader unset and returns false.
        /// </summary>
        public async Task<bool> InitPortAsync()
        {
            string comPort;

            if (_loggerReader == null)
            {
                (string comPortString, INativeSerial nativeSerial) = await _comportPicker.SelectComportAsync("K01-Blue 21:C1", "usb");
                comPort = comPortString;
                _nativeSerial = nativeSerial;

                if (_nativeSerial == null) return false;

                _loggerReader = new LoggerReadout(comPort,
                    1200, 3, 3000, _nativeSerial);
            }

            return true;
        }

        /// <summary>
        /// Every operation reaches the reader through here, so the first call may open a port
        /// synchronously; if InitPort fails this still returns null.
        /// </summary>
        protected LoggerReadout LoggerReader
        {
            get
            {
                if (_loggerReader == null)
                    InitPort();

                return _loggerReader;
            }
        }

        // Set base address
        public void SetBasicAddress(byte basicAddress)
        {
            // Repeated requests at one address send no extra address change to the reader.
            if (basicAddress != _currentBasicAddress)
            {
                _currentBasicAddress = basicAddress;
                LoggerReader.SetBasicAddress(basicAddress);
            }
        }

        /// <summary>
        /// When every address in the list is the same, all registers are fetched in one request;
        /// otherwise addresses and registers are paired by index, one register per request, e.g.
        /// addresses {63, 255} with registers {154, 154} make two requests. The address list needs
        /// at least one entry and, when paired, no more entries than the register list.
        /// </summary>
        public bool GetData(List<byte> bytDestinationAddress, List<ushort> arrRegisters, out List<KmpRegister> arrKmpRegister, out string errorMessage, out string stackTraceIfError)
        {
            errorMessage = stackTraceIfError = "";
            bool allAreEqual = true;
            byte firstDestinationAddress = bytDestinationAddress[0];
            foreach (var destinationAddress in bytDestinationAddress)
            {
                if (firstDestinationAddress != destinationAddress)
                    allAreEqual = false;
            }

            bool success = true;
            if (allAreEqual)
            {
                SetBasicAddress(firstDestinationAddress);
                success = LoggerReader.GetRegister(arrRegisters, out arrKmpRegister, out errorMessage, out stackTraceIfError);
            }
            else
            {
                arrKmpRegister = new List<KmpRegister>();
                for (int i = 0; i < bytDestinationAddress.Count; i++)
                {
                    SetBasicAddress(bytDestinationAddress[i]);
                    // After the first failure, later addresses are still selected but not read, so
                    // the result holds only earlier registers and errorMessage describes that
                    // failure.
                    if(success)
                    {
                        success = LoggerReader.GetRegister(new List<ushort>() { arrRegisters[i]}, out List<KmpRegister> currentKmpRegisters, out errorMessage, out stackTraceIfError);
                        if(success)
                            arrKmpRegister.AddRange(currentKmpRegisters);
                    }
                }
            }

            return success;
        }

        public string SerialNo => _currentSerialNo;

        public bool UpdateSerialNo(byte destinationAddress)
        {
            // Overwrites the cache even when the read fails, leaving it empty.
            return ReadSerialNo( destinationAddress, out _currentSerialNo);
        }

        /// <summary>
        /// True only when a fresh read gives something other than empty or "0" that equals the
        /// cached serial; a failed read yields an empty string and so false. The cache is not
        /// changed.
        /// </summary>
        public bool ValidateSerialNo(byte destinationAddress)
        {
            // Validate serial no
            ReadSerialNo(destinationAddress, out string strSerialNo_new);
            if (strSerialNo_new != "" && strSerialNo_new != "0")
            {
                if (strSerialNo_new == _currentSerialNo)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reads register 1001 and truncates its decimal value to uint; on a failed request or any
        /// exception, serialNo stays 0 and the result is false. RefreshRegister uses this value for
        /// its checksum.
        /// </summary>
        protected bool ReadSerialNo(byte destinationAddress, out uint serialNo)
        {
            serialNo = 0;
            SetBasicAddress(destinationAddress);

            try
            {
                List<ushort> registers = new List<ushort>() { 1001 };
                if (LoggerReader.GetRegister(registers, out var kmpRegisters, out var errormessage, out var stackTrace))
                {
                    serialNo = (uint)kmpRegisters[0].ConvertToDecimal();
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// A date-time unit is converted to text as-is; any other unit is truncated to an unsigned
        /// number, e.g. 12345678.9 becomes "12345678".
        /// </summary>
        public bool ReadSerialNo(byte destinationAddress, out string strSerialNo)
        {
            strSerialNo = "";
            SetBasicAddress(destinationAddress);

            try
            {
                List<ushort> registers = new List<ushort>() { 1001 };
                if (LoggerReader.GetRegister(registers, out var kmpRegisters, out var errormessage, out var stackTrace))
                {
                    if (kmpRegisters[0].Unit == (byte)RegisterUnit.Datetime)
                        strSerialNo = kmpRegisters[0].ConvertToString();
                    else
                    {
                        // serial no
                        uint serialNo = (uint)kmpRegisters[0].ConvertToDecimal();
                        strSerialNo = serialNo.ToString();
                    }

                    return true;
                }
            }
            catch
            {
            }
            return false;            
        }

        /// <summary>
        /// Bytes 0 and 1 give main and sub type, bytes 2 and 3 the revision pair formatted by
        /// GetRevision. With fewer bytes the missing outputs stay 0 or empty while the result can
        /// still be true; an exception returns false.
        /// </summary>
        public bool GetType(byte destinationAddress, out byte bytMainType, out byte bytSubType, out byte bytRevision1, out byte bytRevision2, out string strRevision, out string strErrorMessage)
        {
            bytMainType = bytSubType = bytRevision1 = bytRevision2 = 0;
            strRevision = strErrorMessage = "";
            string errorTrace = "";

            SetBasicAddress(destinationAddress);

            List<byte> values = null;
            try
            {
                bool success = LoggerReader.GetType(out values, out strErrorMessage, out errorTrace);
                if (success)
                {
                    if (values.Count >= 2)
                    {
                        // Meter Type
                        bytMainType = values[0];
                        bytSubType = values[1];
                    }

                    if (values.Count >= 4)
                    {
                        // Revision
                        bytRevision1 = values[2];
                        bytRevision2 = values[3];
                        strRevision = GetRevision(bytRevision1, bytRevision2);
                    }
                }
                return success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// For example (2, 5) gives "02.05 (B5)", (28, 3) gives "28.03 (AB3)" and (0, 5) gives
        /// "00.05 (Test5)".
        /// </summary>
        public string GetRevision(byte bytRevision1, byte bytRevision2)
        {
            string strRevision;

            // Revision
            if (bytRevision1 > 0)
            {
                // The first byte counts 1 as A, 26 as Z and 27 as AA: for 28, (27 / 26) + 64 = 65
                // is A and (27 % 26) + 65 = 66 is B. The first letter is used only above 26,
                // because from 1 to 26 it works out to 64, which is not a letter.
                byte firstletter = (byte)((bytRevision1 - 1) / 26 + 64);
                byte secondletter = (byte)((bytRevision1 - 1) % 26 + 65);

                if (bytRevision1 > 26)
                    strRevision = Convert.ToChar(firstletter).ToString() + Convert.ToChar(secondletter).ToString();
                else
                    strRevision = Convert.ToChar(secondletter).ToString();
            }
            else
                strRevision = "Test";

            strRevision += Convert.ToString(bytRevision2, 10);

            // Values of 100 or more simply print three digits.
            strRevision = bytRevision1.ToString().PadLeft(2, '0') + "." + bytRevision2.ToString().PadLeft(2, '0') + " (" + strRevision + ")";

            return strRevision;
        }

        /// <summary>
        /// Same letter code as GetRevision without the numeric prefix, e.g. (2, 5) gives "B5" and
        /// (0, 7) gives "Test7".
        /// </summary>
        public string GetRevisionOnlyRevision(byte bytRevision1, byte bytRevision2)
        {
            string strRevision;

            // Revision
            if (bytRevision1 > 0)
            {
                byte firstletter = (byte)((bytRevision1 - 1) / 26 + 64);
                byte secondletter = (byte)((bytRevision1 - 1) % 26 + 65);

                if (bytRevision1 > 26)
                    strRevision = Convert.ToChar(firstletter).ToString() + Convert.ToChar(secondletter).ToString();
                else
                    strRevision = Convert.ToChar(secondletter).ToString();
            }
            else
                strRevision = "Test";

            strRevision += Convert.ToString(bytRevision2, 10);

            return strRevision;
        }

        /// <summary>
        /// Returns each register's decimal value and unit in two lists of matching order; both stay
        /// empty on failure, and the stack trace is dropped.
        /// </summary>
        public bool GetData(byte bytDestinationAddress, List<ushort> arrRegisters, out List<decimal> arrValues, out List<byte> arrUnits, out string errorMessage)
        {
            arrValues = new List<decimal>();
            arrUnits = new List<byte>();

            SetBasicAddress(bytDestinationAddress);

            bool success = LoggerReader.GetRegister(
                arrRegisters,
                out List<KmpRegister> kmpRegister,
                out errorMessage,
                out _);

            if (success)
                foreach (var register in kmpRegister)
                {
                    arrValues.Add(register.ConvertToDecimal());
                    arrUnits.Add(register.Unit);
                }

            return success;
        }

        /// <summary>
        /// The result reports whether the one-byte EEPROM read worked, not the flag, so true with a
        /// false flag means the byte held another value.
        /// </summary>
        public bool ReadMediaTempEnable(byte basicAddress, out bool mediaTempEnable)
        {
            mediaTempEnable = false;
            SetBasicAddress(basicAddress);

            try
            {
                ushort offset = 0x0239;
                byte nBytes = 0x01;
                if (LoggerReader.ReadEeprom(offset, nBytes, out var eepromEntry, out _, out _))
                {
                    if (eepromEntry[0] == 0x53)
                        mediaTempEnable = true;

                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// The second register is the high part: value2 * 100000000 + value1, e.g. 12345678 and 9
        /// give "912345678". The "#" format prints an empty string when the total is 0.
        /// </summary>
        public bool ReadCustomerNo(byte basicAddress, out string customerNo)
        {
            customerNo = "";
            SetBasicAddress(basicAddress);

            try
            {
                List<ushort> registers = new List<ushort>() { 1010, 112 };
                if (LoggerReader.GetRegister(registers, out var kmpRegisters, out _, out _))
                {
                    customerNo = ((long)kmpRegisters[0].ConvertToDecimal() + (long)kmpRegisters[1].ConvertToDecimal() * 100000000L).ToString("#");
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Selects the address and forwards the read with its error outputs; no exceptions are
        /// caught here.
        /// </summary>
        public bool ReadEepromExtended(byte basicAddress, uint startAddress, byte numberOfBytes, out List<byte> eepromEntries, out string errorMessage, out string stackTraceIfError)
        {
            SetBasicAddress(basicAddress);
            return LoggerReader.ReadEepromExtended(startAddress, numberOfBytes, out eepromEntries, out errorMessage, out stackTraceIfError);
        }

        /// <summary>
        /// Reads the serial number, derives a checksum from it, reads the register's current value
        /// and writes that same value back with the checksum. If the serial read fails, the
        /// register is not touched, the result is false and the error outputs stay empty.
        /// </summary>
        public bool RefreshRegister(byte basicAddress, ushort registerId, out string errorMessage, out string stackTraceIfError)
        {
            errorMessage = stackTraceIfError = "";
            bool success = ReadSerialNo(basicAddress, out uint serialNo);
            SetBasicAddress(basicAddress);
            if (success)
            {
                CyclicRedundancyCheck crc = new CyclicRedundancyCheck();
                ushort checksum = crc.CalculateChecksum(serialNo);
                List<ushort> registers = new List<ushort>() { registerId };
                success = LoggerReader.GetRegister(
                              registers,
                              out var kmpRegisters, 
                              out errorMessage, 
                              out stackTraceIfError);
                if (success)
                {
                    success = LoggerReader.UpdateRegister(
                        checksum,
                        registerId,
                        kmpRegisters[0].ConvertToDecimal(),
                        out errorMessage,
                        out stackTraceIfError);
                }
            }

            return success;
        }

        /// <summary>
        /// Same forwarding as ReadEepromExtended but for flash, with a 32-bit start address.
        /// </summary>
        public bool ReadFlash(byte basicAddress, uint startAddress, byte numberOfBytes, out List<byte> eepromEntries, out string errorMessage, out string stackTraceIfError)
        {
            SetBasicAddress(basicAddress);
            return LoggerReader.ReadFlash(startAddress, numberOfBytes, out eepromEntries, out errorMessage, out stackTraceIfError);
        }

        /// <summary>
        /// Takes a 16-bit start address, unlike the extended and flash reads.
        /// </summary>
        public bool ReadEeprom(byte basicAddress, ushort startAddress, byte numberOfBytes, out List<byte> eepromEntries, out string errorMessage, out string stackTraceIfError)
        {
            SetBasicAddress(basicAddress);
            return LoggerReader.ReadEeprom(startAddress, numberOfBytes, out eepromEntries, out errorMessage, out stackTraceIfError);
        }
    }
}
