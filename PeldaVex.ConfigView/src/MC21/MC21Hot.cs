/*
 * Describes one variant for configuration: names, one supported type code, an icon and a cached
 * tab list from ClsMeters. Setup-loop handling is inherited unchanged from ConfigViewMeter.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView.MC21
{
    public class MC21Hot : ConfigViewMeter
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
                // Stores the typed link, which is null for other subtypes, and then passes the
                // value to the base setter.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }
        #endregion

        #region Constructor
        public MC21Hot(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            MeterName = "MULTICAL® 21";
            MeterShortName = "MC21";
            SupportedMeterTypes = new List<ushort> { 0x1202 };
            Icon = $"{Constants.BaseName}.Icons.Meters.MC21-hot.png";
        }
        #endregion

        /// <summary>
        /// Created on first access and returned unchanged afterwards.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList()); }
    }
}
