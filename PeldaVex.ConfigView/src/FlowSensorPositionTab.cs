/*
 * Exposes register 270 with two allowed values, 3 (inlet) and 4 (outlet), and writes it through
 * the base tab unless the tab is built for MC302. For MC302 the choice is stored instead as the
 * leading digit of register 153. A write therefore reads that register, replaces its first digit
 * and writes the whole value back.
 */
using System;
using System.Collections.Generic;
using Metertool.Localization;
using PeldaVex.ConfigView;

namespace PeldaVex.ConfigView
{
    public class FlowSensorPositionTab : RegistersTab
    {
        private readonly byte _destinationAddress;
        private readonly bool _isMC302;

        /// <summary>
        /// destinationAddress is kept both in the base and here, because the MC302 path calls
        /// ConfigurationCommunication directly with it.
        /// </summary>
        public FlowSensorPositionTab(Requirements requirements, bool isMC302 = false, uint minVersion = 0, byte destinationAddress = 63)
            :base(Resources.FlowSensorIn, RegisterType.StandardRegister, requirements,new List<IItems>
                {
                    new RegisterItem(270, Resources.FlowSensorIn, "", null, null, new List<AllowedItem>
                        {
                            new AllowedItem(3, Resources.Inlet, "PeldaVex.Icons.UI.inlet.png"),
                            new AllowedItem(4, Resources.Outlet, "PeldaVex.Icons.UI.outlet.png"),
                        }),
                }, minVersion, destinationAddress)
        {
            _destinationAddress = destinationAddress;
            _isMC302 = isMC302;
        }

        public override bool SetValue(object registerValue, out string errorMessage, out string stackTraceIfError)
        {
            if (!_isMC302)
            {
                return base.SetValue(registerValue, out errorMessage, out stackTraceIfError);
            }

            // Only a one-value list is accepted. Any other shape, a failed read, or a read without
            // exactly one value ends with Resources.WrongFormat in both out strings, replacing the
            // read's own messages.
            if (registerValue is List<decimal> registerValues && registerValues.Count == 1)
            {
                // Getting current register value
                if (ConfigurationCommunication.GetRegisters(_destinationAddress, new List<ushort> { 153 }, out var currentValues, out _, out errorMessage, out stackTraceIfError) && currentValues?.Count == 1)
                {
                    var str = Convert.ToUInt32(currentValues[0]).ToString();

                    // Replacing first digit with a new flow position
                    str = $"{Convert.ToUInt32(registerValues[0]).ToString().Substring(0, 1)}{str.Substring(1)}";
                    

                    return ConfigurationCommunication.UpdateRegisters(_destinationAddress, new List<ushort> { 153 },
                            new List<decimal> { Convert.ToUInt32(str) }, out errorMessage, out stackTraceIfError);
                }
            }

            errorMessage = stackTraceIfError = Resources.WrongFormat;
            return false;
        }
    }
}
