/*
 * Describes one meter model to the configuration view: its names, the type codes it covers, its
 * icon and a lazily cached tab list. It derives from ConfigViewMeter and does not override the
 * setup-loop methods. Its tabs are gated on a reset rather than on setup mode, except the date and
 * time tab, which has no requirement.
 */
using System.Collections.Generic;
using PeldaVex.Common;
using PeldaVex.Interfaces;
using MT = Metertool.Localization.Resources;

namespace PeldaVex.ConfigView.MC402
{
    public class MC402 : ConfigViewMeter
    {
        private ConfigurationCommunication _configurationCommunication;
        private List<IRegisterTab> _registers;

        public MC402(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "MULTICAL® 402";
            MeterShortName = "MC402";
            SupportedMeterTypes = new List<ushort>
            {
                0x1101, 0x1102, 0x1103, 0x1104, 0x1105, 0x1163
            };
            Icon = "PeldaVex.Icons.Meters.MC402.png";
        }

        public override MeterCommunication MeterCommunication
        {
            get => _loggerInteraction;
            set
            {
                // The as-cast leaves the typed field null if the assigned communication is of
                // another type. The base property is still updated.
                _configurationCommunication = value as ConfigurationCommunication;

                base.MeterCommunication = value;
            }
        }

        public override List<IRegisterTab> Registers
        {
            get
            {
                // 250 is the write-delay argument given to the single primary address register
                // item.
                const int EEPROM_WRITE_DELAY = 250;
                // The list is created on the first read and reused afterwards. The date and time
                // tab uses GetClockType.Reg1002And1003 with SetClockType.Command09. QpAvgTimeTab
                // receives 2685 as an extra argument, which the MC303 and MC403 versions of this
                // tab do not get.
                return _registers ?? (_registers = new List<IRegisterTab>
                {
                    new DateAndTimeTab(Requirements.None, DateAndTimeTab.GetClockType.Reg1002And1003,
                        DateAndTimeTab.SetClockType.Command09),
                    new CustomerAndMeterNumberTab(Requirements.RequiresReset),
                    new TargetDatesTab(Requirements.RequiresReset, TargetDateMeterType.MC402),

                    new PrimaryAddressTab(Requirements.RequiresReset,
                        new List<IItems>
                        {
                            new RegisterItem(184, MT.MBusAddress, "", 0, EEPROM_WRITE_DELAY, true)
                        }),
                    new QpAvgTimeTab(Requirements.RequiresReset, 2685),

                    new ResetTab(Requirements.RequiresReset)
                });
            }
        }
    }
}
