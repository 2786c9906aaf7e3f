/*
 * Defines the tab for the averaging time used for min and max of P and Q, in minutes, either as
 * register 268 or as an EEPROM item. Neither constructor overrides reading or writing, so both
 * forms use the inherited RegistersTab access with the same headline and the same limits.
 */
using Metertool.Localization;
using PeldaVex.ConfigView;
using System.Collections.Generic;

namespace PeldaVex.ConfigView
{
    /// <summary>
    /// The caption passed to the base is also the item name, so the tab and its field show the same
    /// text.
    /// </summary>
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

        /// <summary>
        /// EEPROM form: the same 1 to 1440 minutes, stored at eepromAddress times multiplicationFactor.
        /// </summary>
        public QpAvgTimeTab(Requirements requirements, ushort eepromAddress, bool isLittleEndian, byte numberOfBytes, byte numberOfDecimals, uint minVersion, byte destinationAddress, decimal multiplicationFactor)
            : base($"{Resources.MinMaxForPAndQ} [{Resources.Minutes}]", RegisterType.StandardRegister, requirements,
                  new List<IItems>
                  {
                            new EepromItem(eepromAddress, numberOfBytes, numberOfDecimals, isLittleEndian, $"{Resources.MinMaxForPAndQ} [{Resources.Minutes}]", "", 1, 1440, true, multiplicationFactor),
                  }, minVersion, destinationAddress)
        {
        }
    }
}
