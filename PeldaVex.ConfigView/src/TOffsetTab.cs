/*
 * Defines a one-register tab for register 0x159 (345 decimal), limited to -99.99 through 99.99,
 * with no format and default address 63.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView
{
    public class TOffsetTab : RegistersTab
    {
        public TOffsetTab(Requirements requirements, uint minVersion = 0, byte destinationAddress = 63) : base(
            "T Offset", RegisterType.StandardRegister,
            requirements, new List<IItems>
            {
                new RegisterItem(0x159, "T Offset", "", new List<decimal> {-99.99M}, new List<decimal> {99.99M}, null,
                    "")
            },
            minVersion, destinationAddress)
        {
        }
    }
}
