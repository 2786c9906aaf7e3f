/*
 * Describes a sensor whose only configuration tab is date and time, which needs no setup mode or
 * reset. It reads the clock through Reg1002And1003 and sets it with Command09. The list is created
 * on the first read of Registers and then reused.
 */
using System.Collections.Generic;
using PeldaVex.Common;

namespace PeldaVex.ConfigView.PressureSensor
{
    public class PressureSensor : ConfigViewMeter
    {
        private ConfigurationCommunication _configurationCommunication = null;
        /// <summary>
        /// Null until the first Registers read.
        /// </summary>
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

        public PressureSensor(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            // Set directly because the constructor bypasses the MeterCommunication setter.
            _configurationCommunication = loggerInteraction;

            // Meter name.
            MeterName = "Mideno PressureSensor";
            MeterShortName = "MidenoPressureSensor";
            // Single accepted type code.
            SupportedMeterTypes = new List<ushort>() { 0x2301 };
            Icon = "PeldaVex.Icons.Meters.MidenoPressureSensor.png";
        }

        /// <summary>
        /// Provides access to the Register list.
        /// </summary>
        override public List<IRegisterTab> Registers {
            get { 
                // One-element list, cached after the first read.
                return _registers = _registers ?? new List<IRegisterTab>
                                    { 
                    new DateAndTimeTab(Requirements.None, DateAndTimeTab.GetClockType.Reg1002And1003, DateAndTimeTab.SetClockType.Command09),
                };
            }
        }
    }
}
