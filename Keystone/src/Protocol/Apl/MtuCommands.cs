using System;
using Keystone.Utilities.Log;
using System.Linq;

namespace Keystone.Protocol.Apl
{
    /// <summary>
    /// Apl layer commands sent to the MTU
    /// </summary>
    public class MtuCommands
    {
        private ICommunication _kmpCommunication;
        private static readonly ILog Logger = LogManager.GetLog(typeof(MtuCommands));
        /// <summary>
        /// Creates an instance of the Mtu Kmp commands to access the MTU with
        /// </summary>
        /// <param name="communication">The communication instance to send the commands over</param>
        public MtuCommands(ICommunication communication)
        {
            _kmpCommunication = communication;
        }

        //COMMAND 0x63
        /// <summary>
        /// Sets the register Formats for the MTU
        /// </summary>
        /// <param name="registerId">Id of the register to set format for</param>
        /// <param name="unitMask">Unit mask value, allows the unit to be calculated, unitMask &lt;&lt; Unit. If not used setting this to 0 will leave the unit unchanged</param>
        /// <param name="unit">Unit of the data, used together with unit mask using (register &lt;&lt; unit) to determine the unit</param>
        /// <param name="numberOfBytes">Length of the register value</param>
        /// <param name="signExponent">Sign and Exponent of the data, used together with unit to determine value unit representation</param>
        /// <returns></returns>
        public Status SetRegisterFormat(ushort registerId, byte unitMask, byte unit, byte numberOfBytes, byte signExponent)
        {
            // Parameters go out in this fixed order: 2-byte id, unit mask, unit, byte count,
            // sign/exponent.
            AplFrame frame = new AplFrame(Command.SetRegisterFormat);
            frame.AddParameter(registerId);
            frame.AddParameter(unitMask);
            frame.AddParameter(unit);
            frame.AddParameter(numberOfBytes);
            frame.AddParameter(signExponent);

            AplFrame apl = _kmpCommunication.GetData(frame);
            return apl.Status;
        }
        #region Three Wire Loggers
        /// <summary>
        /// Sets the three wire timing parameters
        /// </summary>
        /// <param name="highVoltage">Time (N 500us intervals) for high voltage drive in interface</param>
        /// <param name="mode">Mode of operation Modified (access, communication) Stand alone</param>
        /// <param name="numberOfTimesets">Number of times sets to use</param>
        /// <param name="timeClockLow">Time (ms) for the low level of the clock signal (for each time set)</param>
        /// <param name="timeClockHigh">Time (ms) for the high level of the clock signal (for each time set)</param>
        /// <param name="timePowerUp">Time (ms) from the start of operation to the beginning of the first time set (for each time set)</param>
        /// <param name="timePowerOnDataReady">Time (ms) between power up (first start bit) and data ready</param>
        /// <returns></returns>
        public Status SetThreeWireTimingParameters(byte highVoltage, byte mode, byte numberOfTimesets,
            uint timeClockLow, uint timeClockHigh, uint timePowerUp, uint timePowerOnDataReady)
        {
            AplFrame frame = new AplFrame(Command.SetThreeWireTimingParameters);
            frame.AddParameter(highVoltage);
            frame.AddParameter(mode);
            frame.AddParameter(numberOfTimesets);
            // Each of the four times is a uint, so the frame carries 3 single bytes followed by 16
            // bytes of times.
            frame.AddParameter(timeClockLow);
            frame.AddParameter(timeClockHigh);
            frame.AddParameter(timePowerUp);
            frame.AddParameter(timePowerOnDataReady);
            AplFrame apl = _kmpCommunication.GetData(frame);
            return apl.Status;
        }
        //COMMAND 0x64
        /// <summary>
        /// Gets the three wire timing parameters
        /// </summary>
        /// <param name="highVoltage">Time (N 500us intervals) for high voltage drive in interface</param>
        /// <param name="mode">Mode of operation Modified (access, communication) Stand alone</param>
        /// <param name="numberOfTimesets">Number of times sets to use</param>
        /// <param name="timeClockLow">Time (ms) for the low level of the clock signal (for each time set)</param>
        /// <param name="timeClockHigh">Time (ms) for the high level of the clock signal (for each time set)</param>
        /// <param name="timePowerUp">Time (ms) from the start of operation to the beginning of the first time set (for each time set)</param>
        /// <param name="timePowerOnDataReady">Time (ms) between power up (first start bit) and data ready</param>
        /// <returns></returns>
        public Status GetThreeWireTimingParameters(out byte highVoltage, out byte mode, out byte numberOfTimesets,
            out uint timeClockLow, out uint timeClockHigh, out uint timePowerUp, out uint timePowerOnDataReady)
        {
            mode = highVoltage = numberOfTimesets = 0;
            timePowerOnDataReady = timeClockHigh = timePowerUp = timeClockLow = 0;
            AplFrame frame = new AplFrame(Command.GetThreeWireTimingParameters);

            AplFrame apl = _kmpCommunication.GetData(frame);
            if (apl.Status == Status.Ack)
            {
                // Layout mirrors the set command: three bytes, then four big-endian uints at
                // offsets 3, 7, 11 and 15, so at least 19 bytes are needed.
                highVoltage = apl.Parameters[0];
                mode = apl.Parameters[1];
                numberOfTimesets = apl.Parameters[2];
                timeClockLow = apl.Parameters.ToUInt(3, true);
                timeClockHigh = apl.Parameters.ToUInt(7, true);
                timePowerUp = apl.Parameters.ToUInt(11, true);
                timePowerOnDataReady = apl.Parameters.ToUInt(15, true);
            }
            return apl.Status;
        }

        #endregion
        #region MBus Logger
        //COMMAND 0x72
        /// <summary>
        /// Sets the expected encoded output ID
        /// </summary>
        /// <param name="asciiBytes">The id to set as a string of ascii bytes</param>
        /// <returns></returns>
        public Status SetExpectedEncodedOutputId(string asciiBytes)
        {
            int count = asciiBytes.Count();
            AplFrame frame = new AplFrame(Command.SetExpectedEncodedOutputId);
            // count is an int, so the length goes out in whatever width AddParameter uses for int,
            // ahead of the bytes.
            frame.AddParameter(count);
            // Each char is cast to one byte, so only characters up to 0xFF survive unchanged.
            frame.AddParameter((asciiBytes.Select(c => (byte)c)).ToList());

            AplFrame apl = _kmpCommunication.GetData(frame);
            return apl.Status;
        }
        //COMMAND 0x73
        /// <summary>
        /// Gets the expected encoded output ID
        /// </summary>
        /// <param name="asciiBytes">The id to set as a string of ascii bytes</param>
        /// <returns></returns>
        public Status GetExpectedEncodedOutputId(out string asciiBytes)
        {
            asciiBytes = string.Empty;

            AplFrame frame = new AplFrame(Command.GetExpectedEncodedOutputId);

            AplFrame apl = _kmpCommunication.GetData(frame);
            if (apl.Status == Status.Ack)
            {
                // First byte is the length; the id is returned as uppercase hex with no
                // separators, so bytes 0x41,0x42 give "4142" rather than the ASCII text.
                asciiBytes = BitConverter.ToString(apl.Parameters.GetRange(1, apl.Parameters[0]).ToArray()).Replace("-", "");
            }
            return apl.Status;
        }
        #endregion
    }
}
