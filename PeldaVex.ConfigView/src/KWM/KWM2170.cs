/*
 * Binds one meter model to configuration. It records display names, two supported type codes and
 * an icon path, and keeps a typed ConfigurationCommunication alongside the base link. It serves
 * the base register list from this namespace's ClsMeters. Setup-loop requests go straight to the
 * typed link.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView.KWM
{
    public class KWM2170 : ConfigViewMeterSingleRegisterVersion
    {
        #region Private Variables
        private ConfigurationCommunication _configurationCommunication;
        private List<IRegisterTab> _registers;
        #endregion

        #region Public Properties
        public override Common.MeterCommunication MeterCommunication
        {
            get => _loggerInteraction;
            // The as cast leaves the typed field null for any other MeterCommunication subtype.
            // Both setup-loop methods call through that field, so only a
            // ConfigurationCommunication should be assigned.
            set
            {
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }
        #endregion

        #region Constructor
        public KWM2170(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            MeterName = "flowIQ® 2101 (KWM2170)";
            MeterShortName = "KWM2170";
            SupportedMeterTypes = new List<ushort> { 0x2603,0x2604 };
            Icon = $"{Constants.BaseName}.Icons.Meters.KWM2170.png";
        }
        #endregion

        /// <summary>
        /// Built on first read and cached, so later reads return the same tab objects.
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
