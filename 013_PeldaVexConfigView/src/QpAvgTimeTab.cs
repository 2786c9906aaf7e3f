using Metertool.Localization;
using PeldaVex.ConfigView;
using System.Collections.Generic;

namespace PeldaVex.ConfigView
{
    class QpAvgTimeTab : RegistersTab
    {
        /// <summary>
        /// Register 268, limited from 1 to 1440 minutes, which is one day.
        /// </summary>
        public QpAvgTimeTab(Requirements requirements, uint minVersion = 0, byte destinationAddress = 63)
            : base($"{Resources.MinMaxForPAndQ} [{Resources.Minutes}]", RegisterType.StandardRegister, requirements,
                  new List<IItems>
                  {
                            new RegisterItem(268, $"{Resources.MinMaxForPAndQ} [{Resources.Minutes}]", "", new List<decimal> { 1 }, new List<decimal> {1440}),
                  }, minVersion, destinationAddress)
        {
        }
    }
}
