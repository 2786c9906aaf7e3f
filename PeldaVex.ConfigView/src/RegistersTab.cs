/*
 * Reads and writes a tab's items on the device at one destination address, 63 by default, handling
 * plain registers and EEPROM byte ranges. Values travel as a List<decimal> in item order: GetValue
 * builds one, and SetValue consumes one by index. Both methods stop calling the device after the
 * first failed call, because each case guard requires success to still be true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeldaVex.ConfigView
{
    public class RegistersTab : RegisterTab
    {
        private readonly byte _destinationAddress;

        public RegistersTab(string headline, RegisterType registerType, Requirements requirements,
            List<IItems> registerItems, uint minVersion = 0, byte destinationAddress = 63) : base(headline, registerType, requirements, registerItems, minVersion)
	    {
		    _destinationAddress = destinationAddress;
	    }

	    public override bool GetValue(out object registerValue, out string errorMessage, out string stackTraceIfError)
	    {
		    var success = true;
		    errorMessage = stackTraceIfError = "";
		    var value = new List<decimal>();
		    
		    foreach (var registerItem in RegisterItems)
		    {
			    switch (registerItem)
			    {
				    // Once success is false neither case matches, so later items are skipped and
				    // nothing is added for them.
				    case RegisterItem item when success:
				    {
					    success = ConfigurationCommunication.GetRegisters(_destinationAddress,
						    new List<ushort> { item.RegisterId }, out var registers, out var eepromHash, out errorMessage,
						    out stackTraceIfError);
					    // A failed register read still adds 0, so this position stays filled.
					    value.Add(success ? registers[0] : 0M);
					    break;
				    }
				    case EepromItem item when success:
				    {
					    success = ConfigurationCommunication.ReadEeprom(_destinationAddress, item.StartAddress,
						    item.NumberOfBytes, out var bytes, out errorMessage, out stackTraceIfError);
					    if (success && bytes?.Count == item.NumberOfBytes)
					    {
						    var number = 0M;
						    // The loop below treats the first byte as most significant, and the
						    // list is reversed in place when IsLittleEndian is false.
						    if (!item.IsLittleEndian)
						    {
							    bytes.Reverse();
						    }

						    foreach (var b in bytes)
						    {
							    number = number * 256M + b;
						    }

						    // For example, bytes {0x01, 0x02} give 258, and with factor 1 and 2
						    // decimals the value is 2.58. A failed read or a wrong byte count adds
						    // nothing.
						    value.Add(number / item.MultiplicationFactor * (decimal)Math.Pow(10, -item.NumberOfDecimals));
					    }

					    break;
				    }
			    }
		    }

		    registerValue = value;
		    return success;
	    }

	    public override bool SetValue(object registerValue, out string errorMessage, out string stackTraceIfError)
	    {
		    var success = true;
		    errorMessage = stackTraceIfError = "";

		    if (registerValue is List<decimal> registers)
		    {
			    for (var i = 0; i < registers.Count; i++)
			    {
				    // Disabled items are skipped; the value list and RegisterItems are matched by
				    // index.
				    if (RegisterItems[i].IsEnabled)
				    {
					    switch (RegisterItems[i])
					    {
						    case RegisterItem item when success:
						    {
							    success = ConfigurationCommunication.UpdateRegisters(_destinationAddress,
								    new List<ushort> {item.RegisterId}, new List<decimal> {registers[i]}, out errorMessage,
								    out stackTraceIfError);
							    break;
						    }
						    case EepromItem item when success:
						    {
							    // Scaled up and rounded to a UInt16, so 2.58 with factor 1 and 2
							    // decimals gives 258, and values outside 0 to 65535 throw.
							    // BitConverter yields eight bytes in host order, and only the
							    // first NumberOfBytes are kept.
							    var bytes = BitConverter.GetBytes(
									    (ulong) Convert.ToUInt16(registers[i] * item.MultiplicationFactor *
									                     (decimal) Math.Pow(10, item.NumberOfDecimals)))
								    .ToList()
								    .GetRange(0, item.NumberOfBytes);

							    if (item.IsLittleEndian)
							    {
								    bytes.Reverse();
							    }

							    success = ConfigurationCommunication.WriteEeprom(_destinationAddress, item.StartAddress,
								    bytes, out errorMessage, out stackTraceIfError);
							    break;
						    }
					    }
				    }
			    }
		    }
		    else
		    {
			    // Anything other than a List<decimal> fails, with the same localized text in both
			    // outputs.
			    errorMessage = stackTraceIfError = Metertool.Localization.Resources.WrongFormat;
			    success = false;
		    }
		    return success;
	    }
    }
}
