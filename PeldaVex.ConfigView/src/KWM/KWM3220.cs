/*
 * Sets up one meter model on the dual-register-version base. It sets two display names, two type
 * codes and an icon, and keeps a typed ConfigurationCommunication for the setup-loop calls. It
 * exposes only the base tab list from this namespace's ClsMeters.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView.KWM
{
    public class KWM3220 : ConfigViewMeterDualRegisterVersion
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
                // Caches the typed view, which is null for other link subtypes, before the base
                // setter receives the value. Both setup-loop methods depend on it.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }
        #endregion

        #region Constructor
        public KWM3220(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            MeterName = "flowIQ® 2200/3200 (KWM3220)";
            MeterShortName = "KWM32200";
            SupportedMeterTypes = new List<ushort> { 0x2703, 0x2704 };
            Icon = $"{Constants.BaseName}.Icons.Meters.KWM3220.png";
        }
        #endregion

        /// <summary>
        /// Base tabs only, without registers 674, 672 and 673 that KWM2230 and KWM3230 add. Built
        /// once and reused.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList()); }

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
