/*
 * Describes one meter variant for configuration: names, one supported type code, an icon and a
 * cached register tab list from ClsMeters. It overrides neither setup-loop method, so those come
 * from ConfigViewMeter.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView.MC21
{
    public class MC21Cold : ConfigViewMeter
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
                // Keeps a ConfigurationCommunication view, which is null for other subtypes,
                // before the base setter receives the value.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }
        #endregion

        #region Constructor
        public MC21Cold(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            MeterName = "MULTICAL® 21";
            MeterShortName = "MC21";
            SupportedMeterTypes = new List<ushort> { 0x1201 };
            Icon = $"{Constants.BaseName}.Icons.Meters.MC21-cold.png";
        }
        #endregion

        /// <summary>
        /// Built on first access and cached.
        /// </summary>
        public override List<IRegisterTab>  Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList()); }
    }
}
