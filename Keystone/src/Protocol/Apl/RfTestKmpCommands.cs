/*
 * Sends the RF test commands, each as a single frame whose first parameter is a zero byte followed
 * by any command arguments, and turns the reply into a status. A transport status other than Ack
 * is passed back unchanged. An Ack is checked further against the top bit of the first reply byte.
 */
using Keystone.Utilities.Log;

namespace Keystone.Protocol.Apl
{
    public class RfTestKmpCommands
    {
        private static readonly ILog Logger = LogManager.GetLog(typeof(RfTestKmpCommands));
        /// <summary>
        /// Every test frame is sent through this object's GetData.
        /// </summary>
        private ICommunication _kmpCommunication;

        public RfTestKmpCommands(ICommunication communication)
        {
            _kmpCommunication = communication;
        }

        public Status InitCalibrate()
        {
            var aplframe = new AplFrame(Command.RfTestInitCalibrate);
            aplframe.AddParameter((byte)0);
            var result = _kmpCommunication.GetData(aplframe);
            if (result.Status == Status.Ack)
            {
                // An acknowledged frame counts as success only when bit 0x80 of the first reply
                // byte is set, e.g. 0x81 gives Ack and 0x01 gives Nack. The reply must carry at
                // least one byte, since that byte is read with no length check.
                if ((result.Parameters[0] & 0x80) == 0x80)
                {
                    return Status.Ack;
                }

                return Status.Nack;
            }

            return result.Status;
        }

        public Status SendCarrier(byte sym, ushort txTime)
        {
            var aplframe = new AplFrame(Command.RfTestSendCarrier);
            aplframe.AddParameter((byte)0);
            aplframe.AddParameter(sym);
            // txTime is sent as two big-endian bytes after the zero byte and sym.
            aplframe.AddParameter(txTime);
            var result = _kmpCommunication.GetData(aplframe);
            if (result.Status == Status.Ack)
            {
                if ((result.Parameters[0] & 0x80) == 0x80)
                {
                    return Status.Ack;
                }

                return Status.Nack;
            }

            return result.Status;
        }

        public Status SendPulses(ushort txTime)
        {
            var aplframe = new AplFrame(Command.RfTestSendPulses);
            aplframe.AddParameter((byte)0);
            // The request consists of the zero byte followed by the two-byte txTime.
            aplframe.AddParameter(txTime);
            var result = _kmpCommunication.GetData(aplframe);
            if (result.Status == Status.Ack)
            {
                if ((result.Parameters[0] & 0x80) == 0x80)
                {
                    return Status.Ack;
                }

                return Status.Nack;
            }

            return result.Status;
        }

        public Status PowerDown()
        {
            var aplframe = new AplFrame(Command.RfTestPowerDown);
            aplframe.AddParameter((byte)0);
            var result = _kmpCommunication.GetData(aplframe);
            if (result.Status == Status.Ack)
            {
                if ((result.Parameters[0] & 0x80) == 0x80)
                {
                    return Status.Ack;
                }

                return Status.Nack;
            }

            return result.Status;
        }

        public Status SendDataPackage(byte np)
        {
            var aplframe = new AplFrame(Command.RfTestSendDataPackage);
            aplframe.AddParameter((byte)0);
            // np is sent as one byte after the leading zero.
            aplframe.AddParameter(np);
            var result = _kmpCommunication.GetData(aplframe);
            if (result.Status == Status.Ack)
            {
                if ((result.Parameters[0] & 0x80) == 0x80)
                {
                    return Status.Ack;
                }

                return Status.Nack;
            }

            return result.Status;
        }
    }
}
