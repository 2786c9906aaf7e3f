/*
 * Shows register 238 as three choices, Stop (3), Pause (2) and On (1), encoded in two bits of one
 * byte. GetValue reads the byte and maps bits 0x40 and 0x01 to a choice. SetValue reads the byte
 * again, changes only those two bits and writes it back, so the other six bits keep their value.
 */
using System;
using System.Collections.Generic;
using Metertool.Localization;

namespace PeldaVex.ConfigView
{
    class RadioOnOffPauseTab : RegistersTab
    {
        private readonly byte _destinationAddress;

        public RadioOnOffPauseTab(Requirements requirements, uint minVersion = 0, byte destinationAddress = 63)
            : base(Resources.CommunicationOnOff, RegisterType.StandardRegister, requirements,
                  new List<IItems>
                  {
                            new RegisterItem(238, Resources.CommunicationOnOff, "", null, null, new List<AllowedItem>
                                {
                                    new AllowedItem(3, Resources.Stop, null),
                                    new AllowedItem(2, Resources.Pause, null),
                                    new AllowedItem(1, Resources.On, null)
                                })
                  }, minVersion, destinationAddress)
        {
            _destinationAddress = destinationAddress;
        }

        public override bool GetValue(out object registerValue, out string errorMessage, out string stackTraceIfError)
        {
            stackTraceIfError = "";
            registerValue = new List<decimal>();
            try
            {
                if (ConfigurationCommunication.GetRegisters(_destinationAddress, new List<ushort> { 238 }, out var registerValues, out var _, out errorMessage, out stackTraceIfError))
                {
                    // Convert.ToByte throws OverflowException for values above 255, and the catch
                    // turns that into a false result with the exception's message.
                    var valueFromRegister = Convert.ToByte(registerValues[0]);

                    // Order of decision: if bit 0x40 is set the result is 3, whatever bit 0x01 is.
                    // Otherwise an even byte gives 1 and an odd byte gives 2. Example: 0x41 gives
                    // 3, 0x00 gives 1, 0x01 gives 2.
                    bool communicationIsPausedOrOff = valueFromRegister % 2 != 1;

                    if((valueFromRegister & 0x40) == 0x40)
                        registerValue = new List<decimal> { 3 };
                    else if (communicationIsPausedOrOff)
                    {
                        registerValue = new List<decimal> { 1 };
                    }
                    else
                    {
                        registerValue = new List<decimal> { 2 };
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return false;
            }
            // A failed read returns false with its own messages and an empty list.
            return false;

        }

        public override bool SetValue(object registerValue, out string errorMessage, out string stackTraceIfError)
        {

            if (registerValue is List<decimal> registerValues)
            {
                var success = ConfigurationCommunication.GetRegisters(_destinationAddress, new List<ushort> { 238 }, out var registerValue2, out var _, out errorMessage, out stackTraceIfError);

                if (success)
                {
                    var valueFromRegister = Convert.ToByte(registerValue2[0]);

                    // Each case first clears bits 0x40 and 0x01 with the 0b_1011_1110 mask.
                    // Example: byte 0x80 with choice 3 becomes 0x80 | 0x41 = 0xC1, which GetValue
                    // reads back as 3. Any other choice writes the byte back unchanged.
                    switch (registerValues[0])
                    {
                        case 1:
                            valueFromRegister &= 0b_1011_1110;
                            break;

                        case 2:
                            valueFromRegister &= 0b_1011_1110;
                            valueFromRegister |= 0b_0000_0001;
                            break;

                        case 3:
                            valueFromRegister &= 0b_1011_1110;
                            valueFromRegister |= 0b_0100_0001;
                            break;
                    }

                    success = ConfigurationCommunication.UpdateRegisters(_destinationAddress, new List<ushort> { 238 }, new List<decimal> { valueFromRegister }, out errorMessage, out stackTraceIfError);
                    return success;
                }

                return success;
            }

            // A value that is not a List<decimal> is rejected with Resources.WrongFormat in both
            // out strings.
            errorMessage = stackTraceIfError = Resources.WrongFormat;
            return false;


        }
    }
}
