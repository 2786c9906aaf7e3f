/*
 * Configures one meter model whose tab list is the extended version: the base tabs plus the
 * wired-interface and pulse-length register tabs. The constructor fixes names, two type codes and
 * an icon. Setup-loop calls go to a typed ConfigurationCommunication kept next to the base link.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView.KWM
{
    public class KWM2230 : ConfigViewMeterDualRegisterVersion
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
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }
        #endregion

        #region Constructor
        public KWM2230(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            MeterName = "flowIQ® 2200 (KWM2230)";
            MeterShortName = "KWM2230";
            SupportedMeterTypes = new List<ushort> { 0x2709, 0x270A };
            Icon = $"{Constants.BaseName}.Icons.Meters.KWM2230.png";
        }
        #endregion

        /// <summary>
        /// Uses GetRegisterListVersion2, so this model also exposes registers 674, 672 and 673. The
        /// list is built once and cached.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterListVersion2()); }

        #region Public Methods     
        public override bool EnterSetupLoop(out string errorMessage, out string stackTraceIfError)
        {
            // Asks the link for setup mode with 0x3F and true, and returns its result as is.
            return _configurationCommunication.SetSetupMode(0x3F, true, out errorMessage, out stackTraceIfError);
        }

        public override bool IsSetupLoopPossible(out string errorMessage, out string stackTraceIfError)
        {
            return _configurationCommunication.IsSetupLoopPossible(out errorMessage, out stackTraceIfError);
        }
        #endregion
    }
}
