/*
 * Drives a test fixture over a serial KMP link, and reads or programs a device reached through an
 * extended address. Each method that sends a request first sets the extended address on the shared
 * _kmpCommunication object. It then builds a hex request string and hands it to GetData. A request
 * starts with a two-digit command code and the forwarded-command code; memory writes add a
 * password word, and memory reads and writes add an address, a byte count and data. GetData opens
 * the port, sends the request through JsonToKmpCommands, maps the returned status to a bool and an
 * error text, and closes again. Most parsers skip the first two reply characters. SetUFAllData
 * chains the write, read-back, lock and reset steps in a fixed order and stops at the first
 * failure.
 */
using Keystone.Ports;
using Keystone.Protocol;
using Keystone.Protocol.Apl;
using Keystone.Utilities.Log;
using Keystone.Utilities.Registers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Keystone.Meters
{
    /// <summary>
    /// Port handling (Open, InternalClose, Close, HandleStatus) and _kmpCommunication come from the
    /// base class. The extended address set on that object is shared state, so whichever method
    /// last called SetExtendedAddress decides where the next request goes.
    /// </summary>
    public class MC603TestTop : KeystoneBaseModule
    {
        /// <summary>
        /// Holds the communication object passed in by the constructor; GetData sends every request
        /// through it.
        /// </summary>
        protected JsonToKmpCommands _jsonToKmp;

        /// <summary>
        /// Command codes, each rendered with ToString("X2") as the first two characters of a
        /// request: 3 gives "03", 12 gives "0C".
        /// </summary>
        private const UInt16 m_writeEeprom = 3;
        private const UInt16 m_readEeprom = 4;
        private const UInt16 m_readRam = 5;
        /// <summary>
        /// Sent second in each memory and reset request, after the command code; it is the "0C"
        /// also seen in the literal requests "040C1FC004" and "010C".
        /// </summary>
        private const UInt16 m_shoForwardedCommand = 12;
        private const UInt16 m_reset = 7;
        /// <summary>
        /// Rendered with X4 as the field "0000" that follows the two codes in write and reset
        /// requests; read requests leave it out.
        /// </summary>
        private const UInt16 m_password = 0;

        /// <summary>
        /// Passes the link settings to the base class, points the link at extended address 0, 0 and
        /// copies the baud rate into the serial settings before wrapping the link for GetData.
        /// </summary>
        public MC603TestTop(string port, int BaudRate, uint Retries, int timeout, INativeSerial nativeSerial, StopBits stopbits = StopBits.Two, Func<Type, ILog> type = null) :
            base(port, BaudRate, Retries, timeout, nativeSerial, stopbits, type)
        {
            this._kmpCommunication.SetExtendedAddress(0x0, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);
            this._kmpCommunication.SerialSettings.Baud = BaudRate;
            _jsonToKmp = new JsonToKmpCommands(this._kmpCommunication);
        }

        /// <summary>
        /// Sends "000A" followed by the caller's board code to address 0, 0 and reports only
        /// success; the reply text is discarded.
        /// </summary>
        public bool BoardConfiguration(string ConnectionBoard, out string ErrorMessage)
        {
            this._kmpCommunication.SetExtendedAddress(0x0, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);

            string answer;
            return GetData("000A" + ConnectionBoard, out answer, out ErrorMessage);
        }



        /// <summary>
        /// Reads one sensor with "000B" plus the sensor code, e.g. "000BC1". Reply characters 2 and
        /// 3 are read as decimal and multiplied by ten for PtType. Everything from index 4 on is
        /// hex in thousandths: "0010005DC0" gives PtType 100 and 0x5DC0 = 24000, so 24.0.
        /// </summary>
        public bool GetTemperatur(string Sensor, out double Temperatur, out int PtType, out string ErrorMessage)
        {
            Temperatur = -3;
            PtType = -1;

            this._kmpCommunication.SetExtendedAddress(0x0, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);

            string answer;
            if (!GetData("000B" + Sensor.ToString(), out answer, out ErrorMessage) ||
                ErrorMessage != string.Empty ||
                answer == string.Empty)
            {
                // A false status, a non-empty error text or an empty reply all return -4 and leave
                // PtType at -1.
                Temperatur = -4;
                return false;
            }

            PtType = (int.Parse(answer.Substring(2, 2)) * 10);
            // int.Parse with HexNumber reads an eight-digit value whose top digit is 8 or more as
            // a negative two's-complement number; more than eight digits throws OverflowException,
            // which is not caught here.
            Temperatur = int.Parse(answer.Substring(4), System.Globalization.NumberStyles.HexNumber) / 1000.0;
            return true;
        }
        /// <summary>
        /// Uses the same "000B" command as GetTemperatur with a different code appended. It reads
        /// everything after the first two reply characters as hex in millionths: "000F4240" gives
        /// 1000000, so 1.0.
        /// </summary>
        public bool GetUFPowerConsumption(string UFCount, out double UFPowerConsumption, out string ErrorMessage)
        {
            UFPowerConsumption = -3;

            this._kmpCommunication.SetExtendedAddress(0x0, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);

            string answer;
            if (!GetData("000B" + UFCount.ToString(), out answer, out ErrorMessage) ||
                ErrorMessage != string.Empty ||
                answer == string.Empty)
            {
                UFPowerConsumption = -4;
                return false;
            }

            UFPowerConsumption = (int.Parse(answer.Substring(2), System.Globalization.NumberStyles.HexNumber) / 1000000.0);
            return true;
        }

        /// <summary>
        /// Sends the fixed request "040C1FC004" to UFAdress, which follows the layout
        /// GetUFSerialNumber builds: read code 04, forwarded code 0C, address 1FC0 and length 04.
        /// The reply after its first two characters is parsed as one hex number, and -4 marks
        /// failure.
        /// </summary>
        public bool GetUFInternalNumber(UInt16 UFAdress, out long UFInternalNumber, out string ErrorMessage, int Retries = 3)
        {
            string answer = string.Empty;
            UFInternalNumber = -3;

            this._kmpCommunication.SetExtendedAddress(UFAdress, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);
            if (!GetData("040C1FC004", out answer, out ErrorMessage) ||
                ErrorMessage != string.Empty ||
                answer == string.Empty)
            {
                UFInternalNumber = -4;
                return false;
            }

            UFInternalNumber = long.Parse(answer.Substring(2), System.Globalization.NumberStyles.HexNumber);
            return true;
        }

        public bool GetUFRevision(UInt16 UFAdress, out string Revision, out string ErrorMessage)
        {
            Revision = "??";
            // The second address part is 0x100 here, where the other device calls use 0;
            // GetUFMeterType uses the same pair and the same "010C" request.
            this._kmpCommunication.SetExtendedAddress(UFAdress, 0x100, Keystone.Protocol.Dll.ExtendedRevision.Three);

            string answer;
            if (!GetData("010C", out answer, out ErrorMessage) ||
                ErrorMessage != string.Empty ||
                answer == string.Empty)
            {
                Revision = "???";
                return false;
            }

            // The two revision bytes are the last four hex characters of the reply. A reply
            // shorter than four characters throws here, outside GetData's exception handling.
            byte Revision1 = byte.Parse(answer.Substring(answer.Length - 4, 2), System.Globalization.NumberStyles.HexNumber);
            byte Revision2 = byte.Parse(answer.Substring(answer.Length - 2, 2), System.Globalization.NumberStyles.HexNumber);

            Revision = GetRevision(Revision1, Revision2);
            return true;
        }

        /// <summary>
        /// Turns the first byte into letters, base 26 with A for 1, and appends the second byte in
        /// decimal. 3 and 5 give "C5". 27 gives (26/26)+64 = 'A' and (26%26)+65 = 'A', so "AA". A
        /// first byte of 0 gives the word "Test", e.g. "Test2".
        /// </summary>
        private string GetRevision(byte bytRevision1, byte bytRevision2)
        {
            string Revision = "";

            if (bytRevision1 > 0)
            {
                byte bytResult1 = Convert.ToByte((bytRevision1 - 1) / 26 + 64);
                byte bytResult2 = Convert.ToByte((bytRevision1 - 1) % 26 + 65);

                // For values 1 to 26 only the second letter is used, since the first would be '@'
                // (64).
                if (bytRevision1 > 26)
                {
                    Revision = Convert.ToChar(bytResult1).ToString() + Convert.ToChar(bytResult2).ToString();
                }
                else
                {
                    Revision = Convert.ToChar(bytResult2).ToString();
                }
            }
            else
            {
                Revision = "Test";
            }
            Revision += Convert.ToString(bytRevision2);
            return Revision;
        }

        /// <summary>
        /// Reads the two bytes just before the revision bytes in the "010C" reply, at eight and six
        /// characters from the end, and formats each as two decimal digits: "...03020105" gives
        /// "03-02". Replies shorter than eight characters throw.
        /// </summary>
        public bool GetUFMeterType(UInt16 UFAdress, out string UFMeterType, out string ErrorMessage)
        {
            UFMeterType = "-3";
            this._kmpCommunication.SetExtendedAddress(UFAdress, 0x100, Keystone.Protocol.Dll.ExtendedRevision.Three);

            string answer;
            if (!GetData("010C", out answer, out ErrorMessage) ||
                ErrorMessage != string.Empty ||
                answer == string.Empty)
            {
                UFMeterType = "-4";
                return false;
            }

            int MeterType1 = int.Parse(answer.Substring(answer.Length - 8, 2), System.Globalization.NumberStyles.HexNumber);
            int MeterType2 = int.Parse(answer.Substring(answer.Length - 6, 2), System.Globalization.NumberStyles.HexNumber);
            UFMeterType = MeterType1.ToString("00") + "-" + MeterType2.ToString("00");
            return true;
        }

        /// <summary>
        /// Returns at the first failing step with that step's error text. Password must hold boxed
        /// byte values: both the unboxing cast below and the foreach in SetUFPassword throw
        /// InvalidCastException on other element types.
        /// </summary>
        public bool SetUFAllData(UInt16 UFAddress, ulong UFSerialNumber, byte unlockTimeOut, ArrayList Password, out string ErrorMessage, bool lockUF44)
        {
            bool Status = true;


            Status = TestTesttopRevision(UFAddress, out ErrorMessage);
            if (Status == false)
            { return Status; }

            Status = SetUFSerialNumber(UFAddress, UFSerialNumber, out ErrorMessage);
            if (Status == false)
            { return Status; }

            ulong UFSerialNumberRead = 0;
            Status = GetUFSerialNumber(UFAddress, out UFSerialNumberRead, out ErrorMessage);
            if (Status == false)
            { return Status; }
            // The read-back must equal the value written; a mismatch gets its own error text.
            if (UFSerialNumber != UFSerialNumberRead)
            {
                ErrorMessage = @"Read SerialNumber is not equal to written SerialNumber";
                Status = false;
                return Status;
            }


            Status = SetUFPassword(UFAddress, Password, out ErrorMessage);
            if (Status == false)
            { return Status; }

            byte[] PasswordRead;
            Status = GetUFPassword(UFAddress, out PasswordRead, out ErrorMessage);
            if (Status == false)
            { return Status; }
            // GetUFPassword always requests 0x10 bytes, so the lengths match only when the reply
            // decodes to Password.Count bytes. The loop then compares byte by byte and names the
            // first differing index.
            if (PasswordRead.Length != Password.Count)
            {
                ErrorMessage = @"Read Password is not equal to written Password. Length is different.";
                Status = false;
                return Status;
            }
            for (int i = 0; i < Password.Count; i++)
            {
                if ((byte)Password[i] != PasswordRead[i])
                {
                    ErrorMessage = string.Format(@"Read Password is not equal to written Password. Values index [{0}] are different.", i);
                    Status = false;
                    return Status;
                }
            }

            Status = ResetUFCounters(UFAddress, unlockTimeOut, out ErrorMessage);
            if (Status == false)
            { return Status; }


            // With lockUF44 false, SetUFLock sends nothing and still returns true, so the sequence
            // goes on to the reset.
            Status = SetUFLock(UFAddress, out ErrorMessage, lockUF44);
            if (Status == false)
            { return Status; }

            Status = ResetUF(UFAddress, out ErrorMessage);
            if (Status == false)
            { return Status; }

            // ResetUF replaced the note SetUFLock put into ErrorMessage, so it is set again here;
            // the method still returns true.
            if (!lockUF44)
            {
                ErrorMessage = "UF44 is not locked because lockUF44 parameter == false.";
            }
            return Status;
        }


        /// <summary>
        /// Builds "040C1C3405": read code, forwarded code, address 0x1C34 and length 5. X2 is only
        /// a minimum width, so the address still renders as four digits. The reply after its first
        /// two characters is parsed as one hex number, and ten digits fit in a ulong.
        /// </summary>
        public bool GetUFSerialNumber(UInt16 UFAddress, out ulong UFSerialNumber, out string ErrorMessage)
        {
            string answer = string.Empty;
            UFSerialNumber = 0;

            this._kmpCommunication.SetExtendedAddress(UFAddress, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);
            UInt16 VarAddress = 0x1C34;
            UInt16 x = 0x05;
            string Request = m_readEeprom.ToString("X2") +
                m_shoForwardedCommand.ToString("X2") +
                VarAddress.ToString("X2") +
                x.ToString("X2");


            if (GetData(Request, out answer, out ErrorMessage))
            {
                // A true status with an error text or an empty reply still counts as failure, with
                // the serial set to 0.
                if (ErrorMessage != string.Empty || answer == string.Empty)
                {
                    UFSerialNumber = 0;
                    return false;
                }

                UFSerialNumber = ulong.Parse(answer.Substring(2), System.Globalization.NumberStyles.HexNumber);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Writes the serial number at 0x1C34, the address GetUFSerialNumber reads. The request is
        /// write code, forwarded code, "0000", address, byte count and the bytes in hex, e.g.
        /// "030C00001C3405" followed by ten hex digits. Only the status is checked; the reply is
        /// not parsed.
        /// </summary>
        public bool SetUFSerialNumber(UInt16 UFAddress, ulong UFSerialNumber, out string ErrorMessage)
        {
            string answer = string.Empty;

            this._kmpCommunication.SetExtendedAddress(UFAddress, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);

            List<byte> arrSN_ByteArray = new List<byte>();
            // The length field is taken from the list's actual count, not from the 5 passed here.
            arrSN_ByteArray.AddRange(Utilities.Utils.Int64ToBytes(UFSerialNumber, 5));

            StringBuilder values = new StringBuilder();
            values.Length = 0;
            foreach (byte item in arrSN_ByteArray)
            {
                values.Append(item.ToString("X2"));
            }

            UInt16 VarAddress = 0x1C34;
            string Request = m_writeEeprom.ToString("X2") +
                    m_shoForwardedCommand.ToString("X2") +
                    m_password.ToString("X4") +
                    VarAddress.ToString("X4") +
                    arrSN_ByteArray.Count.ToString("X2") +
                    values.ToString();
            if (GetData(Request, out answer, out ErrorMessage))
            {
                if (ErrorMessage != string.Empty || answer == string.Empty)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads 0x10 bytes at 0x1C68, the address SetUFPassword writes, and decodes the reply
        /// after its first two characters into bytes. On failure Password is an empty array, not
        /// null.
        /// </summary>
        public bool GetUFPassword(UInt16 UFAddress, out byte[] Password, out string ErrorMessage)
        {
            string answer = string.Empty;

            this._kmpCommunication.SetExtendedAddress(UFAddress, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);
            UInt16 VarAddress = 0x1C68;
            UInt16 x = 0x10;
            string Request = m_readEeprom.ToString("X2") +
                m_shoForwardedCommand.ToString("X2") +
                VarAddress.ToString("X2") +
                x.ToString("X2");

            if (!GetData(Request, out answer, out ErrorMessage) ||
                ErrorMessage != string.Empty ||
                answer == string.Empty)
            {
                Password = new byte[] { };
                return false;
            }

            Password = StringToByteArray(answer.Substring(2));
            return true;
        }
        /// <summary>
        /// Takes every even index and parses the two characters there as one byte: "0A1B" gives
        /// {0x0A, 0x1B}. An empty string gives an empty array, and an odd-length string throws on
        /// its last character.
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }
        /// <summary>
        /// Writes the elements of Password at 0x1C68 in list order. The count is written with X2,
        /// so it stays two characters only up to 255 elements.
        /// </summary>
        public bool SetUFPassword(UInt16 UFAddress, ArrayList Password, out string ErrorMessage)
        {
            string answer = string.Empty;

            this._kmpCommunication.SetExtendedAddress(UFAddress, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);

            StringBuilder values = new StringBuilder();
            values.Length = 0;
            foreach (byte item in Password)
            {
                values.Append(item.ToString("X2"));
            }

            UInt16 VarAddress = 0x1C68;
            string Request = m_writeEeprom.ToString("X2") +
                    m_shoForwardedCommand.ToString("X2") +
                    m_password.ToString("X4") +
                    VarAddress.ToString("X4") +
                    Password.Count.ToString("X2") +
                    values.ToString();
            if (GetData(Request, out answer, out ErrorMessage))
            {
                if (ErrorMessage != string.Empty || answer == string.Empty)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads one RAM byte (code 05) at 0x1C30 and parses the reply after two characters as that
        /// byte; a remainder above FF throws OverflowException from byte.Parse.
        /// </summary>
        public bool GetUFLockFromRAM(UInt16 UFAddress, out byte legalLock, out string ErrorMessage)
        {
            string answer = string.Empty;

            this._kmpCommunication.SetExtendedAddress(UFAddress, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);
            UInt16 VarAddress = 0x1C30;
            UInt16 x = 0x01;
            string Request = m_readRam.ToString("X2") +
                m_shoForwardedCommand.ToString("X2") +
                VarAddress.ToString("X2") +
                x.ToString("X2");

            if (!GetData(Request, out answer, out ErrorMessage) ||
                ErrorMessage != string.Empty ||
                answer == string.Empty)
            {
                legalLock = 0;
                return false;
            }

            legalLock = byte.Parse(answer.Substring(2), System.Globalization.NumberStyles.HexNumber);
            return true;
        }

        /// <summary>
        /// Reads the 12 bytes at 0x1C48 that ResetUFCounters writes. The list holds the reply's hex
        /// characters as char elements, two per byte, not parsed bytes: 12 bytes give 24 entries.
        /// </summary>
        public bool GetUFCounters(UInt16 UFAddress, out ArrayList UF44Counters, out string ErrorMessage)
        {
            string answer = string.Empty;

            this._kmpCommunication.SetExtendedAddress(UFAddress, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);
            UInt16 VarAddress = 0x1C48;
            UInt16 x = 0x0C;
            string Request = m_readEeprom.ToString("X2") +
                m_shoForwardedCommand.ToString("X2") +
                VarAddress.ToString("X2") +
                x.ToString("X2");

            if (GetData(Request, out answer, out ErrorMessage))
            {
                if (ErrorMessage != string.Empty || answer == string.Empty)
                {
                    UF44Counters = new ArrayList();
                    UF44Counters.Clear();
                    return false;
                }

                UF44Counters = new ArrayList(answer.Substring(2).ToArray());
                return true;
            }

            UF44Counters = new ArrayList();
            return false;
        }
        /// <summary>
        /// Writes 12 bytes at 0x1C48: two four-byte zero words, three bytes of 1 and then
        /// unlockTimeOut. With unlockTimeOut 0x1E the data is "0000000000000000010101" plus "1E",
        /// and the length field is "0C".
        /// </summary>
        public bool ResetUFCounters(UInt16 UFAddress, byte unlockTimeOut, out string ErrorMessage)
        {
            string answer = string.Empty;

            this._kmpCommunication.SetExtendedAddress(UFAddress, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);

            List<byte> arrSN_ByteArray = new List<byte>();
            // A new byte array is all zeros, so adding it twice gives the eight zero bytes.
            byte[] ZeroWord = new byte[4];
            byte SetTimeValue = 1;
            arrSN_ByteArray.AddRange(ZeroWord);
            arrSN_ByteArray.AddRange(ZeroWord);
            arrSN_ByteArray.Add(SetTimeValue);
            arrSN_ByteArray.Add(SetTimeValue);
            arrSN_ByteArray.Add(SetTimeValue);
            arrSN_ByteArray.Add(unlockTimeOut);

            StringBuilder values = new StringBuilder();
            values.Length = 0;
            foreach (byte item in arrSN_ByteArray)
            {
                values.Append(item.ToString("X2"));
            }

            UInt16 VarAddress = 0x1C48;
            string Request = m_writeEeprom.ToString("X2") +
                    m_shoForwardedCommand.ToString("X2") +
                    m_password.ToString("X4") +
                    VarAddress.ToString("X4") +
                    arrSN_ByteArray.Count.ToString("X2") +
                    values.ToString();

            if (GetData(Request, out answer, out ErrorMessage))
            {
                if (ErrorMessage != string.Empty || answer == string.Empty)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Makes two writes: 0xA3 to the single byte at 0x1C33, then three 0xA3 bytes at 0x1C50.
        /// The second is sent only when the first succeeded. SetUFLock writes 0x01 to the same byte
        /// 0x1C33.
        /// </summary>
        public bool OpenUFLock(UInt16 UFAddress, out string ErrorMessage)
        {
            string answer = string.Empty;

            this._kmpCommunication.SetExtendedAddress(UFAddress, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);

            byte LockValue = 0xA3;
            IList<byte> arrSN_ByteArray = new List<byte> { LockValue };

            StringBuilder values = new StringBuilder();
            values.Length = 0;
            foreach (byte item in arrSN_ByteArray)
            {
                values.Append(item.ToString("X2"));
            }

            UInt16 VarAddress = 0x1C33;
            string Request = m_writeEeprom.ToString("X2") +
                    m_shoForwardedCommand.ToString("X2") +
                    m_password.ToString("X4") +
                    VarAddress.ToString("X2") +
                    arrSN_ByteArray.Count.ToString("X2") +
                    values.ToString();
            if (!GetData(Request, out answer, out ErrorMessage) ||
                ErrorMessage != string.Empty ||
                answer == string.Empty)
            {
                return false;
            }

            IList<byte> arrSN_ByteArray2 = new List<byte> { 0xa3, 0xa3, 0xa3 };

            // Setting the length to zero empties the builder, so the first write's data is not
            // repeated in the second request.
            values.Length = 0;
            foreach (byte item in arrSN_ByteArray2)
            {
                values.Append(item.ToString("X2"));
            }

            VarAddress = 0x1C50;
            Request = m_writeEeprom.ToString("X2") +
                    m_shoForwardedCommand.ToString("X2") +
                    m_password.ToString("X4") +
                    VarAddress.ToString("X2") +
                    arrSN_ByteArray2.Count.ToString("X2") +
                    values.ToString();

            if (GetData(Request, out answer, out ErrorMessage))
            {
                if (ErrorMessage != string.Empty || answer == string.Empty)
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes 0x01 to the byte at 0x1C33 when lockUF44 is true. With lockUF44 false nothing is
        /// sent, the method returns true, and ErrorMessage carries a note instead of being empty.
        /// </summary>
        public bool SetUFLock(UInt16 UFAddress, out string ErrorMessage, bool lockUF44)
        {
            string answer = string.Empty;

            this._kmpCommunication.SetExtendedAddress(UFAddress, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);

            byte LockValue = 0x1;
            IList<byte> arrSN_ByteArray = new List<byte> { LockValue };

            StringBuilder values = new StringBuilder();
            values.Length = 0;
            foreach (byte item in arrSN_ByteArray)
            {
                values.Append(item.ToString("X2"));
            }

            UInt16 VarAddress = 0x1C33;
            string Request = m_writeEeprom.ToString("X2") +
                    m_shoForwardedCommand.ToString("X2") +
                    m_password.ToString("X4") +
                    VarAddress.ToString("X2") +
                    arrSN_ByteArray.Count.ToString("X2") +
                    values.ToString();

            // The request is built before this check but sent only when locking is asked for.
            if (!lockUF44)
            {
                ErrorMessage = "UF44 is not locked because lockUF44 parameter == false.";
                return true;
            }

            if (GetData(Request, out answer, out ErrorMessage))
            {
                if (ErrorMessage != string.Empty || answer == string.Empty)
                {
                    return false;
                }
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends "070C0000": reset code, forwarded code and password word, with no address or data.
        /// </summary>
        public bool ResetUF(UInt16 UFAddress, out string ErrorMessage)
        {
            string answer = string.Empty;

            this._kmpCommunication.SetExtendedAddress(UFAddress, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);

            string Request = m_reset.ToString("X2") +
                    m_shoForwardedCommand.ToString("X2") +
                    m_password.ToString("X4");
            if (GetData(Request, out answer, out ErrorMessage))
            {
                if (ErrorMessage != string.Empty || answer == string.Empty)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends "000D" to UFAddress and accepts only a reply of exactly six characters. Any other
        /// outcome replaces the error text with a fixed message, so the reason given by GetData is
        /// lost.
        /// </summary>
        public bool TestTesttopRevision(UInt16 UFAddress, out string ErrorMessage)
        {
            string answer = string.Empty;

            this._kmpCommunication.SetExtendedAddress(UFAddress, 0x0, Keystone.Protocol.Dll.ExtendedRevision.Three);

            if (GetData("000D", out answer, out ErrorMessage) &&
                ErrorMessage == string.Empty &&
                answer != string.Empty &&
                answer.Length == 6)
            {
                return true;
            }

            ErrorMessage = "Testtop revision error";
            return false;
        }

        /// <summary>
        /// Handles every request: opens the port, sends through _jsonToKmp, turns the returned
        /// status into a bool and error text with HandleStatus, then calls InternalClose. An
        /// exception anywhere in that path is caught: its message becomes the error text, Close is
        /// called and false is returned with answer still "". A non-empty error text after a normal
        /// pass also calls Close.
        /// </summary>
        public bool GetData(string request, out string answer, out string ErrorMessage)
        {
            answer = "";
            bool Status = false;
            try
            {
                Open();

                Status st;

                string StackTrace;
                st = _jsonToKmp.GetData(request, out answer);
                Status = HandleStatus("GetData.Request=" + request, st, out ErrorMessage, out StackTrace);

                InternalClose();
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                Close();
                return false;
            }
            if (ErrorMessage != string.Empty)
            {
                Close();
            }
            return Status;
        }

        /// <summary>
        /// Sensor codes appended to "000B" by GetTemperatur; T1 gives the request "000BC1".
        /// </summary>
        public static class Sensors
        {
            public const string T1 = "C1";
            public const string T2 = "C2";
            public const string T3 = "C3";
            public const string F1 = "F1";
            public const string F2 = "F2";
        }

        public UInt64 ToUInt64 { get; private set; }
    }
}
