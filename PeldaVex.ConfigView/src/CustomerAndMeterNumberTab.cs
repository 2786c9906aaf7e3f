/*
 * Register tab for the customer number: register 4112, with a single value allowed between 1 and
 * 9999999999999999. Reading goes through `GetCustomerNo`. Writing goes either through
 * `SetCustomerNo` or, when `_writeToEeprom` is set, as eight raw bytes to EEPROM address 3400.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Metertool.Localization;

namespace PeldaVex.ConfigView
{
    public class CustomerAndMeterNumberTab : RegisterTab
    {
        private readonly byte _destinationAddress;
        private readonly bool _writeToEeprom;

        /// <summary>
        /// The destination address defaults to 63. `minVersion` is passed to the base unchanged.
        /// </summary>
        public CustomerAndMeterNumberTab(Requirements requirements, bool writeToEeprom = false, uint minVersion = 0, byte destinationAddress = 63) :
            base(Resources.CustomerNo, RegisterType.StandardRegister, requirements, new List<IItems>()
            {
                new RegisterItem(4112, Resources.CustomerNo, "", new List<decimal>() { 1 },
                    new List<decimal>() { 9999999999999999 })
            }, minVersion)
        {
            _destinationAddress = destinationAddress;
            _writeToEeprom = writeToEeprom;
        }

        public override bool GetValue(out object registerValue, out string errorMessage, out string stackTraceIfError)
        {
            var result = ConfigurationCommunication.GetCustomerNo(_destinationAddress, out var customerNo, out errorMessage,
                out stackTraceIfError);

            // Wrapped in a one-element list to match the list-of-decimal shape that `SetValue`
            // expects.
            registerValue = new List<decimal>() { customerNo };
            return result;
        }

        public override bool SetValue(object registerValue, out string errorMessage, out string stackTraceIfError)
        {
            // Accepts only a `List<decimal>` whose first value, formatted in the current culture,
            // parses as a `ulong`. Fractional text such as "12.5" and negative values fail, as
            // does any other shape. Those inputs fall through to `WrongFormat`, which fills both
            // error outputs.
            if (registerValue is List<decimal> values && values.Count >= 1 && ulong.TryParse(values[0].ToString(System.Threading.Thread.CurrentThread.CurrentCulture), out var valueToSet))
            {
                if (_writeToEeprom)
                {
                    // The value is split into two 8-digit halves: 1234567890123456 becomes top
                    // 12345678 and bottom 90123456. Each half fits in a `uint`. `BitConverter`
                    // uses host byte order, so on a little-endian host `Reverse` puts each 4-byte
                    // group most significant first, with the top group before the bottom.
                    var topBytes = BitConverter.GetBytes((uint)(values[0]/100000000)).ToList();
                    topBytes.Reverse();
                    var bottomBytes = BitConverter.GetBytes((uint)(values[0]%100000000)).ToList();
                    bottomBytes.Reverse();
                    topBytes.AddRange(bottomBytes);
                    return ConfigurationCommunication.WriteEeprom(_destinationAddress, 3400, topBytes, out errorMessage, out stackTraceIfError);
                }
                else
                {
                    return ConfigurationCommunication.SetCustomerNo(_destinationAddress, (ulong)values[0], out errorMessage, out stackTraceIfError);
                }
            }
            
            errorMessage = stackTraceIfError = Resources.WrongFormat;
            return false;
        }
    }
}
