/*
 * Builds register tab lists for one meter family: a base list of eight tabs, and an extended list
 * that adds wired-interface and pulse-length register tabs. Every call constructs new tab objects,
 * so each caller owns its own list and tab state rather than sharing one.
 */
using System.Collections.Generic;
using Metertool.Localization;
// ReSharper disable InconsistentNaming

namespace PeldaVex.ConfigView.KWM
{
    public class ClsMeters
    {
        /// <summary>
        /// List order is tab order. The date-and-time tab reads the clock via Reg348 and writes it
        /// via Reg1002And1003, with no requirement. The customer and meter number tab is marked as
        /// needing setup mode.
        /// </summary>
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

        public static List<IRegisterTab> GetRegisterListVersion2()
        {
            // Appends to the base list, so any change to GetRegisterList also changes this
            // version.
            var list = GetRegisterList();
            // Register 674 stores Q3 times 1000, for example 1600 for 1.6 m³. Register 672 stores
            // pulses per cubic metre: 1000 for 1 L/imp, 10 for 100 L/imp, 100000 for 100 imp/L. A
            // value of 0 disables it and uint.MaxValue picks the serial option. The tab is marked
            // RequiresSetupModeAndReset.
            list.Add(new RegistersTab(Resources.WiredInterfaceConfiguration, RegisterType.StandardRegister, Requirements.RequiresSetupModeAndReset, new List<IItems>
            {
                new RegisterItem(674, Resources.Q3, "", null,null, new List<AllowedItem>
                {
                    new AllowedItem(1600, "1.6 m³", null),
                    new AllowedItem(2500, "2.5 m³", null),
                    new AllowedItem(4000, "4.0 m³", null),
                    new AllowedItem(6300, "6.3 m³", null),
                    new AllowedItem(10000, "10 m³", null),
                    new AllowedItem(16000, "16 m³", null),
                    new AllowedItem(25000, "25 m³", null),
                    new AllowedItem(40000, "40 m³", null),
                    new AllowedItem(63000, "63 m³", null),
                    new AllowedItem(100000, "100 m³", null)
                },
                    "", false),
                new RegisterItem(672, Resources.ConfigurationOption, "", null, null, new List<AllowedItem>
                {
                    new AllowedItem(0,Resources.Disabled, null),
                    new AllowedItem(1000, "1 L/imp", null),
                    new AllowedItem(100, "10 L/imp", null),
                    new AllowedItem(10, "100 L/imp", null),
                    new AllowedItem(1, "1000 L/imp", null),
                    new AllowedItem(100000, "(Q3 = 1.6 m³) 100 imp/L", null),
                    new AllowedItem(60000, "(Q3 = 2.5 m³) 60 imp/L", null),
                    new AllowedItem(50000, "(Q3 = 4.0 m³) 50 imp/L", null),
                    new AllowedItem(25000, "(Q3 = 6.3 m³) 25 imp/L", null),
                    new AllowedItem(15000, "(Q3 = 10 m³) 15 imp/L", null),
                    new AllowedItem(10000, "(Q3 = 16 m³) 10 imp/L", null),
                    new AllowedItem(6000, "(Q3 = 25 m³) 6 imp/L", null),
                    new AllowedItem(5000, "(Q3 = 40 m³) 5 imp/L", null),
                    new AllowedItem(2500, "(Q3 = 63 m³) 2,5 imp/L", null),
                    new AllowedItem(1500, "(Q3 = 100 m³) 1,5 imp/L", null),
                    new AllowedItem(uint.MaxValue,Resources.Serial_KMP,null)
                }, "", true)}));

            // Register 673 values run at about 8.192 per millisecond: 2048 / 8.192 = 250 ms and 82
            // / 8.192 ≈ 10 ms. This tab is marked as needing setup mode but no reset.
            list.Add(new RegistersTab(Resources.PulseLength, RegisterType.StandardRegister, Requirements.RequiresSetupMode, new List<IItems>
            {
                new RegisterItem(673, Resources.PulseLength, "", null,null, new List<AllowedItem>
                {
                    new AllowedItem(32, "3,9 ms", null),
                    new AllowedItem(82, "10 ms", null),
                    new AllowedItem(262, "32 ms", null),
                    new AllowedItem(819, "100 ms", null),
                    new AllowedItem(2048, "250 ms", null)
                }, "", true)
            }));

            return list;
        }
    }
}
