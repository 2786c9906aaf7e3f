using System.Collections.Generic;
using PeldaVex.ConfigView;

namespace PeldaVex.ConfigView
{
    /// <summary>
    /// Tab holding a single register whose value is chosen from a list of allowed items
    /// </summary>
    public class ComboBoxTab : RegistersTab
    {
       /// <summary>
       /// The tab holds exactly one standard register, named by the headline, and its value is
       /// limited to the allowed items. Destination address 63 matches the default basic address
       /// used elsewhere.
       /// </summary>
       public ComboBoxTab(string headline,
                           PeldaVex.ConfigView.Requirements requirements,
                           ushort registerId,
                           List<AllowedItem> allowedItems,
                           uint minVersion = 0,
                           byte destinationAddress = 63) : 
            base(headline, 
                 RegisterType.StandardRegister, 
                 requirements, 
                 new List<IItems> { new RegisterItem(registerId, headline, "", null, null, allowedItems, "", true) }, 
                 minVersion, 
                 destinationAddress)
        {}
    }
}
