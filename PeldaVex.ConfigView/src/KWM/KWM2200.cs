/*
 * Adapts one meter model for configuration. It sets its names, two accepted type codes and an
 * icon, and keeps a ConfigurationCommunication reference to the link it is given. Register tabs
 * come from the base list, and setup-loop calls are forwarded to the typed link.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView.KWM
{
    public class KWM2200 : ConfigViewMeterSingleRegisterVersion
    {
        #region Private Variables
        private ConfigurationCommunication _configurationCommunication;
        private List<IRegisterTab> _registers;
        #endregion

        #region Public Properties
        public override Common.MeterCommunication MeterCommunication
        {
            get => _loggerInteraction;
            // Stores the typed view first, then hands the value to the base setter. A value that
            // is not a ConfigurationCommunication leaves the typed field null.
            set
            {
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }
        #endregion

        #region Constructor
        public KWM2200(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            MeterName = "flowIQ® 2200 (KWM2200)";
            MeterShortName = "KWM2200";
            SupportedMeterTypes = new List<ushort> { 0x2601, 0x2602 };
            Icon = $"{Constants.BaseName}.Icons.Meters.KWM2200.png";
        }
        #endregion

        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList()); }

        #region Public Methods     
        /// <summary>
        /// Passes 0x3F with true to SetSetupMode and returns its success flag and error outputs
        /// unchanged.
        /// </summary>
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
