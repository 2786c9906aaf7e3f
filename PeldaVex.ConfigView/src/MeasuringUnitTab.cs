/*
 * Exposes register 271 as the measuring unit, using either a default list of five codes or a list
 * from the caller. Passing any list, even an empty one, selects the MC302 path. On that path the
 * unit is kept as the second digit of register 153, so a write reads 153, swaps that digit and
 * writes the value back.
 */
using System;
using System.Collections.Generic;
using Metertool.Localization;

namespace PeldaVex.ConfigView
{
    public class MeasuringUnitTab : RegistersTab
    {
        private readonly byte _destinationAddress;
        private readonly bool _isMC302;

        /// <summary>
        /// Register 271 holds the measuring unit code; only MC302 passes its own list of codes.
        /// </summary>
        public MeasuringUnitTab(Requirements requirements, List<AllowedItem> allowedItems = null, uint minVersion = 0, byte destinationAddress = 63)
            : base(Resources.MeasuringUnit, RegisterType.MeasuringUnit, requirements, new List<IItems>
            {
                new RegisterItem(271, Resources.MeasuringUnit, "", null, null, allowedItems ?? new List<AllowedItem>
                {
                    new AllowedItem(2, "(2) GJ"), new AllowedItem(3, "(3) kWh"), new AllowedItem(4, "(4) MWh"),
                    new AllowedItem(6, "(6) GJ"), new AllowedItem(7, "(7) kWh")
                })
            }, minVersion, destinationAddress)
        {
            // A null list means the default codes and the standard base write.
            _isMC302 = allowedItems != null;
            _destinationAddress = destinationAddress;
        }

        public override bool SetValue(object registerValue, out string errorMessage, out string stackTraceIfError)
        {
            if (!_isMC302)
            {
                return base.SetValue(registerValue, out errorMessage, out stackTraceIfError);
            }

            // Any shape other than a one-value list, a failed read, or a read without exactly one
            // value returns Resources.WrongFormat in both out strings.
            if (registerValue is List<decimal> registerValues && registerValues.Count == 1)
            {
                // Getting current register value
                if (ConfigurationCommunication.GetRegisters(_destinationAddress, new List<ushort> { 153 }, out var currentValues, out _, out errorMessage, out stackTraceIfError) && currentValues?.Count == 1)
                {
                    var str = Convert.ToUInt32(currentValues[0]).ToString();

                    // Replacing second digit with a new measuring unit
                    str = $"{str.Substring(0, 1)}{Convert.ToUInt32(registerValues[0]).ToString().Substring(0, 1)}{str.Substring(2)}";


                    return ConfigurationCommunication.UpdateRegisters(_destinationAddress, new List<ushort> { 153 },
                            new List<decimal> { Convert.ToUInt32(str) }, out errorMessage, out stackTraceIfError);
                }
            }

            errorMessage = stackTraceIfError = Resources.WrongFormat;
            return false;
        }
    }
}
