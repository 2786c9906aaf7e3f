/*
 * Presents transport mode and radio setup as two on/off choices packed into register 238. GetValue
 * reads the register once and splits it into a two-entry list in item order, transport then radio.
 * SetValue packs such a list back into one value and writes it, and both overrides call
 * ConfigurationCommunication directly with the address kept from the constructor.
 */
using Metertool.Localization;
using PeldaVex.ConfigView;
using System;
using System.Collections.Generic;

namespace PeldaVex.ConfigView
{
    /// <summary>
    /// Ids 10238 and 20238 are never read directly; both values come from bits of register 238.
    /// </summary>
    class RadioAndTransportModeTab : RegistersTab
    {
        /// <summary>
        /// Kept because both overrides call ConfigurationCommunication themselves instead of using
        /// the base read and write.
        /// </summary>
        private readonly byte _destinationAddress;

        /// <summary>
        /// The item order is what both overrides rely on: entry 0 of the value list is transport
        /// and entry 1 is radio.
        /// </summary>
        public RadioAndTransportModeTab(Requirements requirements = Requirements.None, uint minVersion = 0, byte destinationAddress = 63)
            : base(Resources.CommunicationOnOff, RegisterType.StandardRegister, requirements,
                  new List<IItems>
                  {
                            new RegisterItem(10238, Resources.TransportMode, "", null, null, new List<AllowedItem>
                                {
                                    new AllowedItem(0, Resources.TransportModeOff, null),
                                    new AllowedItem(1, Resources.TransportModeOn, null)
                                }),
                            new RegisterItem(20238, Resources.RadioSetup, "", null, null, new List<AllowedItem>
                                {
                                    new AllowedItem(0, Resources.RadioDisabled, null),
                                    new AllowedItem(1, Resources.RadioEnabled, null)
                                })
                  }, minVersion, destinationAddress)
        {
            _destinationAddress = destinationAddress;
        }

        public override bool GetValue(out object registerValue, out string errorMessage, out string stackTraceIfError)
        {
            // Both outputs are set before the try, so a failed read returns an empty list.
            stackTraceIfError = "";
            registerValue = new List<decimal>();
            try
            {
                if (ConfigurationCommunication.GetRegisters(_destinationAddress, new List<ushort> { 238 }, out var registerValues, out var _, out errorMessage, out stackTraceIfError))
                {
                    // A register value outside the byte range throws here and ends in the catch
                    // below.
                    var valueFromRegister = Convert.ToByte(registerValues[0]);

                    // Bit 0 set means transport on (1); bit 7 set means radio disabled (0).
                    // Example: 129 gives {1, 0}, and 0 gives {0, 1}.
                    registerValue = new List<decimal>
                    {
                        (valueFromRegister % 2 == 0 ? 0 : 1),
                        (valueFromRegister / 128 != 0 ? 0 : 1)
                    };
                    return true;
                }
            }
            catch (Exception e)
            {
                // The stack trace stays empty when an exception is caught.
                errorMessage = e.Message;
                return false;
            }
            // Reached when the read itself fails; errorMessage then holds what GetRegisters
            // reported.
            return false;

        }

        /// <summary>
        /// Builds the whole register from two bits, with all other bits zero. Example: {1, 1} gives
        /// 1 and {0, 0} gives 128. The list needs at least two entries.
        /// </summary>
        public override bool SetValue(object registerValue, out string errorMessage, out string stackTraceIfError)
        {
           
            if (registerValue is List<decimal> registerValues )
            {
                decimal value = 0;

                // Any nonzero transport entry counts as on and sets bit 0.
                if(registerValues[0] != 0)
                {
                    value += 1;
                }

                // The radio entry is inverted: 0, disabled, sets bit 7, and any other value counts
                // as enabled.
                if(registerValues[1] == 0)
                {
                    value += 128;
                }

                // Register 238 is not read first, so whatever its other bits held is replaced.
                return ConfigurationCommunication.UpdateRegisters(_destinationAddress, new List<ushort> { 238 }, new List<decimal> { value }, out errorMessage, out stackTraceIfError);

            }

            errorMessage = stackTraceIfError = Resources.WrongFormat;
            return false;

            
        }
    }
}
