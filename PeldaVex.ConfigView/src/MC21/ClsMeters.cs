/*
 * Builds the tab list shared by the flowIQ models in this namespace (date and time, radio on/off
 * and verification mode), none of which needs setup mode; each call returns a new list.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView.MC21
{
    public class ClsMeters
    {
        public static List<IRegisterTab> GetRegisterList()
        {
            var registers = new List<IRegisterTab>
            {
                new DateAndTimeTab(Requirements.None, DateAndTimeTab.GetClockType.Reg1002And1003, DateAndTimeTab.SetClockType.Command09),
                new RadioOnOffTab(Requirements.None),
                new VerificationModeTab(Requirements.None)
            };
            return registers;
        }
    }
}
