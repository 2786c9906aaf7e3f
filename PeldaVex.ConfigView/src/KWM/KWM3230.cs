/*
 * Configures one meter model on the dual-register-version base that exposes the extended tab list.
 * The constructor sets names, two type codes and an icon. Entering and checking the setup loop
 * both go through a ConfigurationCommunication kept next to the base link.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView.KWM
{
    public class KWM3230 : ConfigViewMeterDualRegisterVersion
    {
        #region Private Variables
        private ConfigurationCommunication _configurationCommunication;
        private List<IRegisterTab> _registers;
        #endregion

        #region Public Properties
        public override Common.MeterCommunication MeterCommunication
        {
            get => _loggerInteraction;
            set
            {
                // Updates the typed field before forwarding. Assigning any other
                // MeterCommunication subtype leaves it null, and the setup-loop methods call
                // through it.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }
        #endregion

        #region Constructor
        public KWM3230(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            MeterName = "flowIQ® 2200/3200 (KWM3230)";
            MeterShortName = "KWM3230";
            SupportedMeterTypes = new List<ushort> { 0x270B, 0x270C };
            Icon = $"{Constants.BaseName}.Icons.Meters.KWM3230.png";
        }
        #endregion

        /// <summary>
        /// Extended list via GetRegisterListVersion2, created on first read and then returned
        /// unchanged.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterListVersion2()); }

        #region Public Methods     
        public override bool EnterSetupLoop(out string errorMessage, out string stackTraceIfError)
        {
            return _configurationCommunication.SetSetupMode(0x3F, true, out errorMessage, out stackTraceIfError);
        }

        public override bool IsSetupLoopPossible(out string errorMessage, out string stackTraceIfError)
        {
            return _configurationCommunication.IsSetupLoopPossible(out errorMessage, out stackTraceIfError);
        }
        #endregion
    }
}
