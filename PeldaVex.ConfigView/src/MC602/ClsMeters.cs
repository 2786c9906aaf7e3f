/*
 * Builds the tab list shared by MC602, MC62Cold, MC62Hot, MC6L2, MC6M2 and SVM. It matches the
 * MC601 builder except that the target dates tab is given TargetDateMeterType.MC602. Each call
 * returns new tab objects, and every tab except date and time requires a reset.
 */
using System.Collections.Generic;
using PeldaVex.Interfaces;
using MT = Metertool.Localization.Resources;

namespace PeldaVex.ConfigView.MC602
{
    public class ClsMeters
    {
        public static List<IRegisterTab> GetRegisterList()
        {
            // 250 is passed as the write-delay argument of both primary address EEPROM items.
            const int EEPROM_WRITE_DELAY = 250;
            var registers = new List<IRegisterTab>
            {
                new DateAndTimeTab(Requirements.None, DateAndTimeTab.GetClockType.Reg1002And1003,
                    DateAndTimeTab.SetClockType.Command09),
                new CustomerAndMeterNumberTab(Requirements.RequiresReset, true),
                new TargetDatesTab(Requirements.RequiresReset, TargetDateMeterType.MC602),
            };
            // The address is held in two EepromItems at 3371 and 3379 that differ only in their
            // label resource.
            registers.Add(new PrimaryAddressTab(Requirements.RequiresReset,
                new List<IItems>
                {
                    new EepromItem(3371, 4, 0, true, MT.ModuleAddressTop, "", 0, EEPROM_WRITE_DELAY, true),
                    new EepromItem(3379, 4, 0, true, MT.ModuleAddressBottom, "", 0, EEPROM_WRITE_DELAY, true)
                })
            );
            // The averaging time tab uses EEPROM address 3490 (2 bytes, factor 2) at address 63.
            registers.Add(new QpAvgTimeTab(Requirements.RequiresReset, 3490, true, 2, 0, 0, 63, 2));
            // The extra true argument matches the one given to CustomerAndMeterNumberTab.
            registers.Add(new ResetTab(Requirements.RequiresReset, true));
            return registers;
        }
    }
}
