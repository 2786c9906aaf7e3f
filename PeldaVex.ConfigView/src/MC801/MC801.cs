/*
 * Describes one meter that derives from ConfigViewMeter and overrides no setup-mode methods. Its
 * writable tabs require a reset instead of setup mode. The tab list is built on the first read of
 * Registers and cached, and primary addresses are held in EEPROM items rather than register items.
 */
using System.Collections.Generic;
using Metertool.Localization;
using PeldaVex.Common;

namespace PeldaVex.ConfigView.MC801
{
    public class MC801 : ConfigViewMeter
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
                // A value that is not a ConfigurationCommunication leaves this field null through
                // the 'as' cast.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }

        public MC801(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            
            // Meter name.
            MeterName = "MULTICAL® 801";
            MeterShortName = "MC801";
            // Two accepted type codes.
            SupportedMeterTypes = new List<ushort> { 0x1001, 0x1002 };
            Icon = "PeldaVex.Icons.Meters.MC801.png";
        }

        /// <summary>
        /// Provides access to the Register list.
        /// </summary>
        override public List<IRegisterTab> Registers {
            get { 
                // Re-declared on each read but only used while the list is still being built.
                int maxAddress = 250;

                return _registers = _registers ?? new List<IRegisterTab>
                                    { 
                    new DateAndTimeTab(Requirements.None, DateAndTimeTab.GetClockType.Reg1002And1003, DateAndTimeTab.SetClockType.Command09),
                    new CustomerAndMeterNumberTab(Requirements.RequiresReset, true),
                    new TargetDatesTab(Requirements.RequiresReset, TargetDateMeterType.MC801),

                    new PrimaryAddressTab((Requirements)Requirements.RequiresReset, 
                        new List<IItems>
                        {
                            new EepromItem(0x0D2B, 4, 0, true, Resources.ModuleSlot1Address, "", 0, maxAddress, true, 1),
                            new EepromItem(0x0D23, 4, 0, true, Resources.ModuleSlot2Address, "", 0, maxAddress, true, 1),
                            new EepromItem(0x0D33, 4, 0, true, Resources.ModuleAddressExternal, "", 0, maxAddress, true, 1),
                        }),

                    new QpAvgTimeTab(Requirements.RequiresReset, 0xDA2, true, 2, 0, 0, 0x3F, 2),

                    new ResetTab(Requirements.RequiresReset, true)
                };
            }
        }
    }
}
