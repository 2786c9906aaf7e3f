using System;
using System.Collections.Generic;
using Keystone.Utilities.Log;

namespace Keystone.Protocol.Apl
{
    /// <summary>
    /// KMP commands related to meter production
    /// </summary>
    public class ProductionKmpCommands
    {
        private static readonly ILog Logger = LogManager.GetLog(typeof(ProductionKmpCommands));
        private ICommunication _kmpCommunication;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductionKmpCommands"/> class.
        /// </summary>
        /// <param name="communication">The communication.</param>
        public ProductionKmpCommands(ICommunication communication)
        {
            _kmpCommunication = communication;
        }

        /// <summary>
        /// Sets the auto integrate registers.
        /// </summary>
        /// <param name="ctr">The control byte.</param>
        /// <param name="noIntegrations">The no integrations.</param>
        /// <param name="volumen">The volumen registration.</param>
        /// <returns></returns>
        public Status AutoIntegrate(byte ctr, byte noIntegrations, ushort volumen)
        {
            var aplframe = new AplFrame(Command.AutoIntegrate);
            aplframe.AddParameter(ctr);
            aplframe.AddParameter(noIntegrations);
            aplframe.AddParameter(volumen);
            var result = _kmpCommunication.GetData(aplframe);

            return result.Status;
        }

        /// <summary>
        /// Tests the antenna.
        /// </summary>
        /// <param name="expectedAntennaType">The expected antenna type.</param>
        /// <param name="commandExecuted">if set to <c>true</c> [command executed].</param>
        /// <param name="actualAntennaType">The actual antenna type.</param>
        /// <param name="antennaDetected">if set to <c>true</c> [antenna detected].</param>
        /// <returns></returns>
        public Status AntennaTest(byte expectedAntennaType, out bool commandExecuted, out byte actualAntennaType,
            out bool antennaDetected)
        {
            commandExecuted = false;
            actualAntennaType = 0;
            antennaDetected = false;

            var aplframe = new AplFrame(Command.AntennaTest);
            aplframe.AddParameter(expectedAntennaType);
            var result = _kmpCommunication.GetData(aplframe);

            if (result.Status == Status.Ack)
            {
                // Reads three reply bytes without a length check, so a shorter Ack reply throws.
                // The command counts as executed only when the first byte is 0xFF.
                commandExecuted = result.Parameters[0] == 0xff;
                actualAntennaType = result.Parameters[1];
                antennaDetected = result.Parameters[2] == 1;
            }

            return result.Status;
        }

        /// <summary>
        /// HLCs the voltage test.
        /// </summary>
        /// <param name="RFPowerLevel">The RF power level.</param>
        /// <returns></returns>
        public Status HLCVoltageTest(byte RFPowerLevel, List<byte> response)
        {
            var aplFrame = new AplFrame(Command.HLCVoltageTest);
            aplFrame.AddParameter(RFPowerLevel);
            var kmpResponse = _kmpCommunication.GetData(aplFrame);

            if (kmpResponse.Status == Status.Ack)
            {
                // Copies the whole parameter list, only on Ack.
                response.AddRange(kmpResponse.Parameters.GetRange(0, kmpResponse.Parameters.Count));
            }

            return kmpResponse.Status;
        }

        /// <summary>
        /// Auto Integrate and calcualte volume
        /// </summary>
        /// <param name="ctr">The CTR.</param>
        /// <param name="noIntegrations">The no of integrations.</param>
        /// <param name="volumen">The volumen.</param>
        /// <param name="temperatur1">The temperatur1.</param>
        /// <param name="temperatur2">The temperatur2.</param>
        /// <returns></returns>
        public Status AutoIntegrateCalculation(byte ctr, byte noIntegrations, ushort volumen, uint temperatur1,
            uint temperatur2)
        {
            var aplframe = new AplFrame(Command.AutoIntegrateCalculation);
            aplframe.AddParameter(ctr);
            aplframe.AddParameter(noIntegrations);
            aplframe.AddParameter(volumen);
            // Both temperatures are sent as four-byte big-endian values after the two control
            // bytes and the two-byte volume.
            aplframe.AddParameter(temperatur1);
            aplframe.AddParameter(temperatur2);
            var result = _kmpCommunication.GetData(aplframe);

            return result.Status;
        }

        /// <summary>
        /// Waits until HighResUpdated flag is set and return HighResVolume.
        /// </summary>
        /// <param name="timeout">Timeout.</param>
        /// <param name="V1HighRes">High Res volume.</param>
        /// <returns></returns>
        public Status GetHighResUpdated(int timeout, ref uint V1HighRes)
        {
            // Swaps in the caller's timeout for this one request.
            var aplFrame = new AplFrame(Command.HighResUpdated);
            var communicationTimeout = _kmpCommunication.Timeout;
            _kmpCommunication.Timeout = timeout;
            var response = _kmpCommunication.GetData(aplFrame);
            if (response.Status == Status.Ack)
            {
                // Reads a four-byte unsigned value from the start of the parameters. The flag
                // passed selects the byte order that ToUInt uses.
                V1HighRes = response.Parameters.ToUInt(0, true);
            }

            // Restores the previous timeout. If GetData throws, the caller's timeout stays in
            // place.
            _kmpCommunication.Timeout = communicationTimeout;
            return response.Status;
        }

        /// <summary>
        /// Sends the power test command.
        /// </summary>
        /// <param name="standby"></param>
        /// <returns></returns>
        public Status PowerTest(byte standby)
        {
            var aplFrame = new AplFrame(Command.PowerTest);
            aplFrame.AddParameter(standby);
            var response = _kmpCommunication.GetData(aplFrame);
            return response.Status;
        }

        /// <summary>
        /// Sends the production reset command.
        /// </summary>
        /// <param name="password">Password.</param>
        /// <returns></returns>
        public Status ProductionReset(ushort password)
        {
            var aplFrame = new AplFrame(Command.ProductionRest);
            aplFrame.AddParameter(password);
            var response = _kmpCommunication.GetData(aplFrame);
            return response.Status;
        }

        /// <summary>
        /// Sends the production init command.
        /// </summary>
        /// <returns></returns>
        public Status ProductionInit()
        {
            var aplFrame = new AplFrame(Command.ProductionInit);
            var response = _kmpCommunication.GetData(aplFrame);
            return response.Status;
        }
    }
}
