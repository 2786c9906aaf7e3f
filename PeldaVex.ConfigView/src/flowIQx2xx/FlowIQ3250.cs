/*
 * Adapts one meter model for configuration. It sets names, two accepted type codes and an icon,
 * and keeps a ConfigurationCommunication reference to the link it receives. Register tabs come
 * from this namespace's ClsMeters, and setup-loop calls are forwarded to the typed link.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView.flowIQx2xx
{
    public class FlowIQ3250 : ConfigViewMeterSingleRegisterVersion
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
                // Stores the typed view before the base setter runs. A value of another subtype
                // leaves the field null, and the setup-loop methods rely on it.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }
        #endregion

        #region Constructor
        public FlowIQ3250(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            MeterName = "flowIQ® 3250";
            MeterShortName = "flowIQ3250";
            SupportedMeterTypes = new List<ushort> { 0x2503, 0x2504 };
            Icon = $"{Constants.BaseName}.Icons.Meters.flowIQ3250.png";
        }
        #endregion

        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList()); }

        #region Public Methods     
        public override bool EnterSetupLoop(out string errorMessage, out string stackTraceIfError)
        {
            // Passes 0x3F with true to SetSetupMode and returns its success flag and error outputs
            // unchanged.
            return _configurationCommunication.SetSetupMode(0x3F, true, out errorMessage, out stackTraceIfError);
        }

        public override bool IsSetupLoopPossible(out string errorMessage, out string stackTraceIfError)
        {
            return _configurationCommunication.IsSetupLoopPossible(out errorMessage, out stackTraceIfError);
        }
        #endregion
    }
}
