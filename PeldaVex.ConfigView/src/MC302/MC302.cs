/*
 * Describes the MULTICAL 302 to the configuration view through its names, type codes 0x1801 to
 * 0x1803 and icon. Its tab list is chosen by firmware version on first read. Entering the setup
 * loop and checking whether it is possible both go through the stored ConfigurationCommunication
 * with the same arguments 63 and false.
 */
using PeldaVex.Common;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PeldaVex.ConfigView.MC302
{
    public class MC302 : ConfigViewMeter
    {
        private ConfigurationCommunication _configurationCommunication;

        public override MeterCommunication MeterCommunication
        {
            get
            {
                return _loggerInteraction;
            }
            set
            {
                _configurationCommunication = value as ConfigurationCommunication;
                // Null when the value is not a ConfigurationCommunication; the two setup-loop
                // methods would then throw on dereference.
                base.MeterCommunication = value;
            }
        }

        public MC302(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "MULTICAL® 302";
            MeterShortName = "MC302";
            SupportedMeterTypes = new List<ushort>() { 0x1801, 0x1802, 0x1803 };
            Icon = "PeldaVex.Icons.Meters.MC302.png";
        }

        private List<IRegisterTab> _registers;
        /// <summary>
        /// FirmwareVersion is read only on first access. If it is below 2305 at that moment, the
        /// older tab set stays cached even if the version changes later.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList(FirmwareVersion)); }

        public override bool EnterSetupLoop(out string errorMessage, out string stackTraceIfError)
        {
            // The ushort result is discarded; only the success flag and the error outputs reach
            // the caller.
            return _configurationCommunication.EnterSetupMode(63, false, 15, out ushort result, out errorMessage, out stackTraceIfError);
        }

        public override bool IsSetupLoopPossible(out string errorMessage, out string stackTraceIfError)
        {
            return _configurationCommunication.IsSetupLoopPossible(63, false, out errorMessage, out stackTraceIfError);
        }
    }
}
