/*
 * Builds the tab list that MC601 and MC601Plus both use. Each call creates a new list with new tab
 * objects, so meter instances never share tab state. Every tab except date and time requires a
 * reset.
 */
using System.Collections.Generic;
using PeldaVex.Interfaces;
using MT = Metertool.Localization.Resources;

namespace PeldaVex.ConfigView.MC601
{
    public class ClsMeters
    {
        public static List<IRegisterTab> GetRegisterList()
        {
            // 250 is passed as the write-delay argument to both primary address EEPROM items.
            const int EEPROM_WRITE_DELAY = 250;
            var registers = new List<IRegisterTab>
            {
                new DateAndTimeTab(Requirements.None, DateAndTimeTab.GetClockType.Reg1002And1003,
                    DateAndTimeTab.SetClockType.Command09),
                new CustomerAndMeterNumberTab(Requirements.RequiresReset, true),
                new TargetDatesTab(Requirements.RequiresReset, TargetDateMeterType.MC601)
            };
            // The primary address is split into two EepromItems at 3371 and 3379, which share
            // every other argument apart from their labels.
            registers.Add(new PrimaryAddressTab(Requirements.RequiresReset,
                new List<IItems>
                {
                    new EepromItem(3371, 4, 0, true, MT.ModuleAddressTop, "", 0, EEPROM_WRITE_DELAY, true),
                    new EepromItem(3379, 4, 0, true, MT.ModuleAddressBottom, "", 0, EEPROM_WRITE_DELAY, true)
                })
            );
            // The averaging time tab uses EEPROM address 3490 (2 bytes, factor 2) at address 63.
            registers.Add(new QpAvgTimeTab(Requirements.RequiresReset, 3490, true, 2, 0, 0, 63, 2));
            // ResetTab gets true as its extra argument, as CustomerAndMeterNumberTab does above.
            registers.Add(new ResetTab(Requirements.RequiresReset, true));
            return registers;
        }
    }
}
