/*
 * Zenvoria variant of the MULTICAL 302, matched by type codes 0x1901 to 0x1903. It shares the
 * MC302 short name and icon and picks its tabs from the same firmware-dependent list. It enters
 * and checks the setup loop through the stored ConfigurationCommunication, using the same 63 and
 * false arguments as the plain MC302.
 */
using PeldaVex.Common;
using System.Collections.Generic;

namespace PeldaVex.ConfigView.MC302
{
    public class MC302Zenvoria : ConfigViewMeter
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
                // A non-ConfigurationCommunication value leaves the field null, and the setup-loop
                // methods then fail with a NullReferenceException.
                base.MeterCommunication = value;
            }
        }

        public MC302Zenvoria(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "MULTICAL® 302 Zenvoria";
            MeterShortName = "MC302";
            SupportedMeterTypes = new List<ushort>() { 0x1901, 0x1902, 0x1903 };
            Icon = "PeldaVex.Icons.Meters.MC302.png";
        }

        private List<IRegisterTab> _registers;
        /// <summary>
        /// Built from the MC302 ClsMeters at first read with the FirmwareVersion current at that
        /// moment, then cached.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList(FirmwareVersion)); }

        public override bool EnterSetupLoop(out string errorMessage, out string stackTraceIfError)
        {
            // The result out value is dropped; success is reported through the return value and
            // the error messages.
            return _configurationCommunication.EnterSetupMode(63, false, 15, out ushort result, out errorMessage, out stackTraceIfError);
        }

        public override bool IsSetupLoopPossible(out string errorMessage, out string stackTraceIfError)
        {
            return _configurationCommunication.IsSetupLoopPossible(63, false, out errorMessage, out stackTraceIfError);
        }
    }
}
