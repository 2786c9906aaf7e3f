using System.Collections.Generic;

namespace PeldaVex.ConfigView
{
    /// <summary>
    /// Reset commands: the value selects which reset to run, and 0 means none.
    /// </summary>
    internal class ResetTab : RegistersTab
    {
        /// <summary>
        /// These fields hide the base class field and are never assigned in the shown code, so they
        /// keep their default values.
        /// </summary>
        private readonly byte _destinationAddress;
        private readonly bool _useEeprom;

	    public override bool GetValue(out object registerValue, out string errorMessage, out string stackTraceIfError)
	    {
		    errorMessage = stackTraceIfError = "";
		    // Reading always reports 0, so the selection starts at "no reset".
		    registerValue = new List<decimal> { 0 };
		    return true;
	    }

	    public override bool SetValue(object registerValue, out string errorMessage, out string stackTraceIfError)
	    {
		    errorMessage = stackTraceIfError = "";
            if (registerValue is List<decimal> item)
            {
                if (_useEeprom)
                {
                    // With EEPROM only 0 and 1 are accepted; any other value falls through to
                    // false.
                    switch (item[0])
                    {
                        case 0:
                            return true;
                        case 1:
                            // Writes 0xFF to one fixed EEPROM address.
                            return ConfigurationCommunication.WriteEeprom(_destinationAddress, 0x0D9A,
                                new List<byte> {0xff}, out errorMessage, out stackTraceIfError);
                    }
                }
                else
                {
                    switch (item[0])
                    {
                        case 0:
                            return true;
                        case 1:
                            return ConfigurationCommunication.ResetDataLogger(_destinationAddress, out errorMessage, out stackTraceIfError);
                        case 2:
                            return ConfigurationCommunication.ResetInfoHourCounter(_destinationAddress, out errorMessage, out stackTraceIfError);
                        case 3:
                            return ConfigurationCommunication.ResetHourCounter(_destinationAddress, out errorMessage, out stackTraceIfError);
                        case 4:
                            return ConfigurationCommunication.ResetInfoEventCounter(_destinationAddress, out errorMessage, out stackTraceIfError);
                        case 5:
                            return ConfigurationCommunication.TotalReset(_destinationAddress, out errorMessage, out stackTraceIfError);
                    }
                }
            }

            // Reached for a wrong value type or an unknown selection.
            return false;
        }
    }
}
