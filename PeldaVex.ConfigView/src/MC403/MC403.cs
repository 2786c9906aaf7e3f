/*
 * Describes one meter model to the configuration view, with names, type codes, an icon and a tab
 * list that depends on firmware. On the first read of Registers, FirmwareVersion selects between
 * two tab lists, and the chosen list is cached. The setup-loop methods forward to
 * _configurationCommunication, which the constructor and the MeterCommunication setter keep in
 * step with the base communication.
 */
using System.Collections.Generic;
using PeldaVex.Common;
using PeldaVex.Interfaces;
using MT = Metertool.Localization.Resources;

namespace PeldaVex.ConfigView.MC403
{
    public class MC403 : ConfigViewMeterSingleRegisterVersion
    {
        private ConfigurationCommunication _configurationCommunication;
        private List<IRegisterTab> _registers;

        public MC403(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "MULTICAL® 403";
            MeterShortName = "MC403";
            SupportedMeterTypes = new List<ushort>
            {
                0x1A01, 0x1A02, 0x1A03, 0x1A04, 0x1A05
            };
            Icon = "PeldaVex.Icons.Meters.MC403.png";
        }

        public override MeterCommunication MeterCommunication
        {
            get => _loggerInteraction;
            set
            {
                // If value is not a ConfigurationCommunication, the typed field becomes null, and
                // the setup-loop methods below then have no object to call.
                _configurationCommunication = value as ConfigurationCommunication;

                base.MeterCommunication = value;
            }
        }

        public override List<IRegisterTab> Registers
        {
            get
            {
                // 250 is passed as the write-delay argument of the primary address item in both
                // lists.
                const int EEPROM_WRITE_DELAY = 250;
                // The firmware check runs only while _registers is still null. If FirmwareVersion
                // is not yet set when Registers is first read, the list chosen from that value
                // stays cached for this instance.
                if (_registers == null)
                {
                    // For example, 14540101 or higher takes the first list, while 14540100 takes
                    // the second. The two lists are identical except for two tabs. The newer list
                    // gives the date and time tab and the primary address tab Requirements.None,
                    // where the older list uses RequiresSetupModePossible. Every other tab
                    // requires setup mode in both lists.
                    if (FirmwareVersion >= 14540101)
                        _registers = new List<IRegisterTab>
                        {
                            new FlowSensorPositionTab(Requirements.RequiresSetupMode),
                            new DateAndTimeTab(Requirements.None, DateAndTimeTab.GetClockType.Reg348,
                                DateAndTimeTab.SetClockType.Reg1002And1003),
                            new CustomerAndMeterNumberTab(Requirements.RequiresSetupMode),
                            new TargetDatesTab(Requirements.RequiresSetupMode, TargetDateMeterType.OnlyRegisters),

                            new PrimaryAddressTab(Requirements.None,
                                new List<IItems>
                                {
                                    new RegisterItem(184, MT.ModuleBusAddress, "", 0, EEPROM_WRITE_DELAY, true)
                                }),
                            new QpAvgTimeTab(Requirements.RequiresSetupMode),
                            new RadioOnOffTab(Requirements.RequiresSetupMode), new ResetTab(Requirements.RequiresSetupMode),
                            new TOffsetTab(Requirements.RequiresSetupMode)
                        };
                    else
                        _registers = new List<IRegisterTab>
                        {
                            new FlowSensorPositionTab(Requirements.RequiresSetupMode),
                            new DateAndTimeTab(Requirements.RequiresSetupModePossible, DateAndTimeTab.GetClockType.Reg348,
                                DateAndTimeTab.SetClockType.Reg1002And1003),
                            new CustomerAndMeterNumberTab(Requirements.RequiresSetupMode),
                            new TargetDatesTab(Requirements.RequiresSetupMode, TargetDateMeterType.OnlyRegisters),

                            new PrimaryAddressTab(Requirements.RequiresSetupModePossible,
                                new List<IItems>
                                {
                                    new RegisterItem(184, MT.ModuleBusAddress, "", 0, EEPROM_WRITE_DELAY, true)
                                }),
                            new QpAvgTimeTab(Requirements.RequiresSetupMode),
                            new RadioOnOffTab(Requirements.RequiresSetupMode), new ResetTab(Requirements.RequiresSetupMode),
                            new TOffsetTab(Requirements.RequiresSetupMode)
                        };
                }

                // Returns the cached list, so the firmware branch above is not re-evaluated on
                // later reads.
                return _registers;
            }
        }

        public override bool EnterSetupLoop(out string errorMessage, out string stackTraceIfError)
        {
            // Passes 15 as the first argument to EnterSetupMode and discards its first out value.
            // It returns that call's success flag along with its error message and stack trace.
            return _configurationCommunication.EnterSetupMode(15, out _, out errorMessage, out stackTraceIfError);
        }

        public override bool IsSetupLoopPossible(out string errorMessage, out string stackTraceIfError)
        {
            // Forwards directly to the communication object and changes no state in this class.
            return _configurationCommunication.IsSetupLoopPossible(out errorMessage, out stackTraceIfError);
        }
    }
}
