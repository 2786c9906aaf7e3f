/*
 * Presents one register as an on/off choice and maps between that choice and the raw device value.
 * GetValue reads register 0x0408 at the stored destination address and reports 1 when the raw
 * value is 2 or 3, and 0 otherwise. SetValue writes 0 for off and 2 for on, so a device at raw 3
 * shows as on and saving on writes back 2.
 */
using System;
using System.Collections.Generic;

namespace PeldaVex.ConfigView
{
    internal class VerificationModeTab : RegistersTab
    {
        /// <summary>
        /// Kept because GetValue and SetValue talk to the device directly rather than through the
        /// base class item.
        /// </summary>
        private readonly byte _destinationAddress;
        public VerificationModeTab(Requirements requirements = Requirements.None, uint minVersion = 0, byte destinationAddress = 63) : base(Metertool.Localization.Resources.VerificationMode, RegisterType.StandardRegister, requirements,
               new List<IItems>
               {
                   new RegisterItem(0x0408, Metertool.Localization.Resources.VerificationMode, "", null, null, new List<AllowedItem> {
                       new AllowedItem(0, Metertool.Localization.Resources.VerificationModeOff),
                       new AllowedItem(1, Metertool.Localization.Resources.VerificationModeOn)}, "", true),
               }, minVersion, destinationAddress)
        {
            _destinationAddress = destinationAddress;
        }

        /// <summary>
        /// Gets the value and whether to continue with the next register item.
        /// </summary>
        /// <param name="registerValue"></param>
        /// <param name="errorMessage"></param>
        /// <param name="stackTraceIfError"></param>
        /// <returns></returns>
        public override bool GetValue(out object registerValue, out string errorMessage, out string stackTraceIfError)
        {
            stackTraceIfError = "";
            // Default result, so a failed read still hands back a one-element list holding 0.
            registerValue = new List<decimal> { 0 };

            try
            {
                bool result = ConfigurationCommunication.GetRegisters(_destinationAddress, new List<ushort> { 0x0408 }, out List<decimal> values, out _, out errorMessage, out stackTraceIfError);

                if (result)
                {
                    // Convert.ToByte throws for values outside 0 to 255; the catch turns that, or
                    // an empty values list, into a false result.
                    byte setting = Convert.ToByte(values[0]);
                    // Raw 2 or 3 reads as on; 0, 1 and every other value reads as off.
                    if (setting == 2 || setting == 3)
                        registerValue = new List<decimal> { 1 };
                    else
                        registerValue = new List<decimal> { 0 };
                }

                return result;
            }
            catch (Exception ex)
            {
                // Only the message is set here, so the stack trace keeps whatever was last
                // assigned to it.
                errorMessage = ex.Message;
                return false;
            }
        }

        public override bool SetValue(object registerValue, out string errorMessage, out string stackTraceIfError)
        {
            errorMessage = stackTraceIfError = "";

            // Anything other than a List<decimal> skips the switch and returns false with empty
            // error texts.
            if (registerValue is List<decimal> setting)
                switch (setting[0])
                {
                    case 0: // Disable
                        return ConfigurationCommunication.UpdateRegisters(_destinationAddress, new List<ushort> { 0x0408 }, new List<decimal> { 0 }, out errorMessage, out stackTraceIfError);
                    case 1: // Enable
                        return ConfigurationCommunication.UpdateRegisters(_destinationAddress, new List<ushort> { 0x0408 }, new List<decimal> { 2 }, out errorMessage, out stackTraceIfError);
                    // Values other than 0 or 1 write nothing and fall through to return false.
                    default:
                        break;
                }

            return false;
        }
    }
}
