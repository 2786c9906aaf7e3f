/*
 * Chooses the configuration tabs for a MULTICAL 302-family meter by firmware version. Both
 * branches build a fresh list of nine tabs in the same order, and every tab requires setup mode.
 * The measuring unit tab offers only codes 2, 3, 4, 6 and 7, and the primary address tab holds one
 * item for register 184, passed 0 and minF9. The branches differ in two places: the target-date
 * meter type and whether the radio tab is the pause variant.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView.MC302
{
    public class ClsMeters
    {
        public static List<IRegisterTab> GetRegisterList(uint firmwareVersion)
        {
            // Passed to the register 184 item in both branches, so changing it affects old and new
            // firmware alike.
            int minF9 = 250;

            // The threshold is inclusive. Firmware 2305 takes this branch, with
            // TargetDateMeterType.MC302MinF9 and RadioOnOffPauseTab; firmware 2304 falls to the
            // else branch, with TargetDateMeterType.MC302 and RadioOnOffTab. Because the parameter
            // is a uint, no negative version can arrive.
            if (firmwareVersion >= 2305)
            {
                var registers = new List<IRegisterTab>
                {
                    new FlowSensorPositionTab(Requirements.RequiresSetupMode),
                    new MeasuringUnitTab(Requirements.RequiresSetupMode, new List<AllowedItem>
                        {
                            new AllowedItem(2, "(2) 00000,01 GJ / 00000,01 m3"),
                            new AllowedItem(3, "(3) 0000001 kWh / 00000,01 m3"),
                            new AllowedItem(4, "(4) 0000,001 MWh / 00000,01 m3"),
                            new AllowedItem(6, "(6) 0000,001 GJ / 0000,001 m3"),
                            new AllowedItem(7, "(7) 000000,1 kWh / 0000,001m3")
                        }),
                    new DateAndTimeTab(Requirements.RequiresSetupMode, DateAndTimeTab.GetClockType.Reg1002And1003, DateAndTimeTab.SetClockType.Command09),
                    new CustomerAndMeterNumberTab(Requirements.RequiresSetupMode, false),
                    new TargetDatesTab(Requirements.RequiresSetupMode, TargetDateMeterType.MC302MinF9),
                    new PrimaryAddressTab(Requirements.RequiresSetupMode, new List<IItems>
                    {
                        new RegisterItem(184, Metertool.Localization.Resources.MBusAddress, "", 0, minF9, true),
                    }),
                    new QpAvgTimeTab(Requirements.RequiresSetupMode),
                    new RadioOnOffPauseTab(Requirements.RequiresSetupMode),
                    new ResetTab(Requirements.RequiresSetupMode),
                };
                // A new list on each call means every meter object that caches it holds its own
                // tab instances.
                return registers;
            }
            else
            {
                // Same tabs, unit codes and address item as above. Only the target-date type
                // (plain MC302) and the radio tab without pause differ.
                var registers = new List<IRegisterTab>
                {
                    new FlowSensorPositionTab(Requirements.RequiresSetupMode),
                    new MeasuringUnitTab(Requirements.RequiresSetupMode, new List<AllowedItem>
                        {
                            new AllowedItem(2, "(2) 00000,01 GJ / 00000,01 m3"),
                            new AllowedItem(3, "(3) 0000001 kWh / 00000,01 m3"),
                            new AllowedItem(4, "(4) 0000,001 MWh / 00000,01 m3"),
                            new AllowedItem(6, "(6) 0000,001 GJ / 0000,001 m3"),
                            new AllowedItem(7, "(7) 000000,1 kWh / 0000,001m3")
                        }),
                    new DateAndTimeTab(Requirements.RequiresSetupMode, DateAndTimeTab.GetClockType.Reg1002And1003, DateAndTimeTab.SetClockType.Command09),
                    new CustomerAndMeterNumberTab(Requirements.RequiresSetupMode, false),
                    new TargetDatesTab(Requirements.RequiresSetupMode, TargetDateMeterType.MC302),
                    new PrimaryAddressTab(Requirements.RequiresSetupMode, new List<IItems>
                    {
                        new RegisterItem(184, Metertool.Localization.Resources.MBusAddress, "", 0, minF9, true),
                    }),
                    new QpAvgTimeTab(Requirements.RequiresSetupMode),
                    new RadioOnOffTab(Requirements.RequiresSetupMode),
                    new ResetTab(Requirements.RequiresSetupMode),
                };
                return registers;
            }
        }
    }
}
