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
        /// On MC302 the measuring unit is the second decimal digit of register 153. Example: 31234
        /// with the new value 5 becomes 35234. Other meters use the base write.
        /// </summary>
        public override bool SetValue(object registerValue, out string errorMessage, out string stackTraceIfError)
        {
            if (!_isMC302)
            {
                return base.SetValue(registerValue, out errorMessage, out stackTraceIfError);
            }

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

            // Reached for wrong input or a failed or unexpected read of register 153.
            errorMessage = stackTraceIfError = Resources.WrongFormat;
            return false;
        }
    }
}
