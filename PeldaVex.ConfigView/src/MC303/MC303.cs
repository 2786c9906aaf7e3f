/*
 * Describes one meter model to the configuration view: its display names, the meter type codes it
 * covers, its icon and the tabs a user can edit. The tab list is built on the first read of
 * Registers and cached. The setup-loop methods forward to the ConfigurationCommunication held in
 * _configurationCommunication. The constructor and the MeterCommunication setter keep that field
 * in step with the base communication.
 */
using System.Collections.Generic;
using PeldaVex.Common;
using PeldaVex.Interfaces;
using MT = Metertool.Localization.Resources;

namespace PeldaVex.ConfigView.MC303
{
    public class MC303 : ConfigViewMeterSingleRegisterVersion
    {
        /// <summary>
        /// Typed copy of the communication object that both setup-loop methods call through. The
        /// setter's as-cast stores null when the assigned value is not a
        /// ConfigurationCommunication.
        /// </summary>
        private ConfigurationCommunication _configurationCommunication;
        /// <summary>
        /// Null until Registers is first read; after that the same list is returned for the life of
        /// this instance.
        /// </summary>
        private List<IRegisterTab> _registers;

        public MC303(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "MULTICAL® 303";
            MeterShortName = "MC303";
            SupportedMeterTypes = new List<ushort>
            {
                0x1F01, 0x1F02, 0x1F03, 0x1F04, 0x1F05
            };
            Icon = "PeldaVex.Icons.Meters.MC303.png";
        }

        public override MeterCommunication MeterCommunication
        {
            get => _loggerInteraction;
            // Updates the typed field as well as the base property, so later setup-loop calls go
            // to the newly assigned connection rather than the one given to the constructor.
            set
            {
                _configurationCommunication = value as ConfigurationCommunication;

                base.MeterCommunication = value;
            }
        }

        public override List<IRegisterTab> Registers
        {
            get
            {
                // The value 250 is passed unchanged as the write-delay argument of the address
                // item.
                const int EEPROM_WRITE_DELAY = 250;
                // The ??= pattern builds the list only once, so changing the tab construction
                // affects only new instances. Most tabs are gated on setup mode. The date and time
                // tab needs only RequiresSetupModePossible, target dates needs setup mode plus a
                // reset, and the primary address tab has no requirement.
                return _registers ?? (_registers = new List<IRegisterTab>
                {
                    new FlowSensorPositionTab(Requirements.RequiresSetupMode),
                    new DateAndTimeTab(Requirements.RequiresSetupModePossible, DateAndTimeTab.GetClockType.Reg348,
                        DateAndTimeTab.SetClockType.Reg1002And1003),
                    new CustomerAndMeterNumberTab(Requirements.RequiresSetupMode),
                    new TargetDatesTab(Requirements.RequiresSetupModeAndReset, TargetDateMeterType.OnlyRegisters),

                    new PrimaryAddressTab(Requirements.None,
                        new List<IItems>
                        {
                            new RegisterItem(184, MT.MBusAddress, "", 0, EEPROM_WRITE_DELAY, true)
                        }),
                    new QpAvgTimeTab(Requirements.RequiresSetupMode),
                    new RadioOnOffPauseTab(Requirements.RequiresSetupMode),
                    new ResetTab(Requirements.RequiresSetupMode),
                    new TOffsetTab(Requirements.RequiresSetupMode)
                });
            }
        }

        public override bool EnterSetupLoop(out string errorMessage, out string stackTraceIfError)
        {
            // Returns EnterSetupMode's success flag. It passes 15 as the first argument, discards
            // the first out value, and hands back the error text and stack trace exactly as the
            // communication object reports them.
            return _configurationCommunication.EnterSetupMode(15, out _, out errorMessage, out stackTraceIfError);
        }

        public override bool IsSetupLoopPossible(out string errorMessage, out string stackTraceIfError)
        {
            return _configurationCommunication.IsSetupLoopPossible(out errorMessage, out stackTraceIfError);
        }
    }
}
