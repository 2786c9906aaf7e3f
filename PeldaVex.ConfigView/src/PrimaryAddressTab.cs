/*
 * A standard-register tab titled with the BusAddresses resource that passes the caller's register
 * items, version and address straight to RegistersTab.
 */
using Metertool.Localization;
using PeldaVex.ConfigView;
using System.Collections.Generic;

namespace PeldaVex.ConfigView
{
    public class PrimaryAddressTab : RegistersTab
    {
        public PrimaryAddressTab(Requirements requirements, List<IItems> registerItems, uint minVersion = 0, byte destinationAddress = 63)
            : base(Resources.BusAddresses, RegisterType.StandardRegister, requirements, registerItems, minVersion, destinationAddress)
        {
        }
    }
}
