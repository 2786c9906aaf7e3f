/*
 * Configures this device through a fixed set of three tabs: date and time, radio on/off, and
 * reset. The constructor sets names, one type code and an icon, and keeps a typed
 * ConfigurationCommunication. It overrides no setup-loop method.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView.MidenoValve
{
    public class MidenoValve : ConfigViewMeterSingleRegisterVersion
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
                // The as cast gives null for any other MeterCommunication subtype. The value still
                // reaches the base setter.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }
        #endregion

        #region Constructor
        public MidenoValve(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            MeterName = "Mideno Valve";
            MeterShortName = "MidenoValve";
            SupportedMeterTypes = new List<ushort> { 0x2302 };
            Icon = $"{Constants.BaseName}.Icons.Meters.MidenoValve.png";
        }
        #endregion

        /// <summary>
        /// Unlike the meter models, the clock is read via Reg1002And1003 and set with Command09,
        /// and the date-and-time tab has no requirement. The list is built inline on first access
        /// and cached.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = new List<IRegisterTab>
                                                              {
                                                                  new DateAndTimeTab(Requirements.None, DateAndTimeTab.GetClockType.Reg1002And1003, DateAndTimeTab.SetClockType.Command09),
                                                                  new RadioOnOffTab(),
                                                                  new ResetTab()
                                                              }); }
    }
}
