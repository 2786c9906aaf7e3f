/*
 * Defines one variant for configuration with its names, one type code, an icon and a lazily built
 * tab list from ClsMeters. Setup-loop behaviour is left to ConfigViewMeter.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView.MC21
{
    public class MC21ColdLinkIQ : ConfigViewMeter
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
        public MC21ColdLinkIQ(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            MeterName = "MULTICAL® 21 LinkIQ";
            MeterShortName = "MC21";
            // Only this type code and the display name set it apart from the plain cold variant,
            // which shares the short name and icon.
            SupportedMeterTypes = new List<ushort> { 0x2901 };
            Icon = $"{Constants.BaseName}.Icons.Meters.MC21-cold.png";
        }
        #endregion

        /// <summary>
        /// Built on first read and reused afterwards.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList()); }
    }
}
