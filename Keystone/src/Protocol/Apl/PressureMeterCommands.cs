using System;
using System.Collections.Generic;
using System.Linq;
using Keystone.Utilities.Log;
using Keystone.Utilities.Registers;

namespace Keystone.Protocol.Apl
{
    /// <summary>
    /// Apl layer commands sent to a pressure meter
    /// </summary>
    public class PressureMeterCommands
    {
        private ICommunication _kmpCommunication;
        private static readonly ILog Logger = LogManager.GetLog(typeof(PressureMeterCommands));
        /// <summary>
        /// Creates an instance to access the pressure meter with
        /// </summary>
        /// <param name="communication">Communication instance to send the data on</param>
        public PressureMeterCommands(ICommunication communication)
        {
            _kmpCommunication = communication;
        }
        //COMMAND 0x87
        /// <summary>
        /// Gets the pressure events
        /// </summary>
        /// <param name="fromRecord">Entry to get, 0 is current, 1..256 for record number</param>
        /// <param name="numberOfRecords">Amount to read</param>
        /// <param name="fromSegment">Start segment to read from</param>
        /// <param name="indexOfLogEntry">Index of the event</param>
        /// <param name="controlCode">Control code, last, wait, wait and last, end, wait and end</param>
        /// <param name="nextSegment">Next segment to read</param>
        /// <param name="numberOfbytesInResponce">Number of bytes that the responce will contain</param>
        /// <param name="data">The data values of the pressure events</param>
        /// <returns>Status from the data link and apl layer</returns>
        public Status GetPressureEvents(byte fromRecord, byte numberOfRecords, ushort fromSegment, out byte indexOfLogEntry,
            out byte controlCode, out ushort nextSegment, out byte numberOfbytesInResponce, out List<byte> data)
        {
            controlCode = indexOfLogEntry = 0;
            nextSegment = 0;
            numberOfbytesInResponce = 0;
            data = new List<byte>();

            AplFrame frame = new AplFrame(Command.GetPressureEvents);
            frame.AddParameter(fromRecord);
            frame.AddParameter(numberOfRecords);
            frame.AddParameter(fromSegment);

            AplFrame apl = _kmpCommunication.GetData(frame);
            if (apl.Status == Status.Ack)
            {
                // Layout: entry index, control code, 2-byte next segment, a byte count, then that
                // many data bytes starting at index 5.
                indexOfLogEntry = apl.Parameters[0];
                controlCode = apl.Parameters[1];
                nextSegment = apl.Parameters.ToUShort(2, true);
                numberOfbytesInResponce = apl.Parameters[4];
                // The count byte limits data to 255 bytes; a count longer than the frame makes
                // GetRange throw.
                data.AddRange(apl.Parameters.GetRange(5, numberOfbytesInResponce));
            }
            return apl.Status;
        }
    }
}
