/*
 * Builds a new eight-tab list for this meter family on every call. It uses the same tab
 * constructors, in the same order, as the KWM ClsMeters base list.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView.flowIQx2xx
{
    public class ClsMeters
    {
        public static List<IRegisterTab> GetRegisterList()
        {
            var list = new List<IRegisterTab>
            {
                new DateAndTimeTab(Requirements.None, DateAndTimeTab.GetClockType.Reg348, DateAndTimeTab.SetClockType.Reg1002And1003),
                new CustomerAndMeterNumberTab(Requirements.RequiresSetupMode),
                new ConfigN(),
                new ConfigP(),
                new ConfigS(),
                new ConfigU(),
                new RadioAndTransportModeTab(),
                new VerificationModeTab()
            };
            return list;
        }
    }
}
