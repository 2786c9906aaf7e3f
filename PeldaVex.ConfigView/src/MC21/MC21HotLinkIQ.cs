/*
 * Defines one variant for configuration with its names, one type code, an icon and a register tab
 * list from ClsMeters built on demand. Nothing here overrides the setup-loop methods of
 * ConfigViewMeter.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView.MC21
{
    public class MC21HotLinkIQ : ConfigViewMeter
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
        public MC21HotLinkIQ(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            MeterName = "MULTICAL® 21 LinkIQ";
            MeterShortName = "MC21";
            // Only this code and the display name separate it from the plain hot variant, which
            // shares the short name and icon.
            SupportedMeterTypes = new List<ushort> { 0x2902 };
            Icon = $"{Constants.BaseName}.Icons.Meters.MC21-hot.png";
        }
        #endregion

        /// <summary>
        /// Built once, then reused.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList()); }
    }
}
