/*
 * Shows communication on/off as one choice stored in register 238, where the value 1 is labelled
 * Off and 0 is labelled On. Reading is overridden to reduce the register to its bit 0. Writing is
 * not overridden, so the chosen 0 or 1 goes through the inherited RegistersTab SetValue.
 */
using Metertool.Localization;
using PeldaVex.ConfigView;
using System;
using System.Collections.Generic;

namespace PeldaVex.ConfigView
{
    class RadioOnOffTab : RegistersTab
    {
        /// <summary>
        /// Used only by the GetValue override; the base gets the same address through its
        /// constructor.
        /// </summary>
        private readonly byte _destinationAddress;

        public RadioOnOffTab(Requirements requirements = Requirements.None, uint minVersion = 0, byte destinationAddress = 63)
            : base(Resources.CommunicationOnOff, RegisterType.StandardRegister, requirements, 
                  new List<IItems>
                  {
                            new RegisterItem(238, Resources.CommunicationOnOff, "", null, null, new List<AllowedItem>
                                {
                                    new AllowedItem(1, Resources.CommunicationOff, null),
                                    new AllowedItem(0, Resources.CommunicationOn, null)
                                })
                  }, minVersion, destinationAddress)
        {
            _destinationAddress = destinationAddress;
        }

        /// <summary>
        /// Only bit 0 is used: odd means communication off (1), even means on (0). Exceptions are
        /// reported through the message, and the stack trace is left empty.
        /// </summary>
        public override bool GetValue(out object registerValue, out string errorMessage, out string stackTraceIfError)
        {
            stackTraceIfError = "";
            registerValue = new List<decimal>();
            try
            {
                if (ConfigurationCommunication.GetRegisters(_destinationAddress, new List<ushort> { 238 }, out var registerValues, out var _,out errorMessage, out stackTraceIfError))
                {
                    // The cast throws for a value outside the uint range, and the catch reports
                    // it. Example: 5 gives 1 (off), and 4 gives 0 (on).
                    if ((uint)registerValues[0] % 2 != 0)
                    {
                        registerValue = new List<decimal> { 1 };
                    }
                    else
                    {
                        registerValue = new List<decimal> { 0 };
                    }
                    return true;
                }
            }
            catch(Exception e)
            {
                errorMessage = e.Message;
                return false;
            }
            // Reached when GetRegisters fails; registerValue stays the empty list set above.
            return false;
            
        }
    }
}
