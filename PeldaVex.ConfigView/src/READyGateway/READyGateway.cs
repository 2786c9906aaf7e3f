/*
 * Describes a gateway whose only tab is date and time, needing no setup mode or reset. The clock
 * is read through Reg1002And1003 and set with Command09, and the list is cached on the first read
 * of Registers.
 */
using System.Collections.Generic;
using PeldaVex.Common;

namespace PeldaVex.ConfigView.READyGateway
{
    public class READyGateway : ConfigViewMeter
    {
        private ConfigurationCommunication _configurationCommunication = null;
        private List<IRegisterTab> _registers = null;

        /// <summary>
        /// Provides access to the communications to the logger commands and registers.
        /// </summary>
        public override MeterCommunication MeterCommunication {
            get {
                return _loggerInteraction;
            }
            set {
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }

        public READyGateway(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            // Set directly because the constructor bypasses the MeterCommunication setter.
            _configurationCommunication = loggerInteraction;

            // Meter name.
            MeterName = "READy Gateway";
            MeterShortName = "READyGateway";
            // The type code is written in decimal here, unlike the hexadecimal codes elsewhere.
            SupportedMeterTypes = new List<ushort> { 35584 };
            Icon = "PeldaVex.Icons.Meters.READyGateway.png";
        }

        /// <summary>
        /// Provides access to the Register list.
        /// </summary>
        override public List<IRegisterTab> Registers {
            get { 
                // Built once per instance and then returned as the same list object.
                return _registers = _registers ?? new List<IRegisterTab>
                                    { 
                    new DateAndTimeTab(Requirements.None, DateAndTimeTab.GetClockType.Reg1002And1003, DateAndTimeTab.SetClockType.Command09),
                };
            }
        }
    }
}
