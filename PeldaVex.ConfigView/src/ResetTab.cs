/*
 * A reset tab with one choice item whose selection triggers a device reset action instead of
 * storing a value. The constructor chooses between EEPROM meters and other meters. EEPROM meters
 * write a byte at 0x0D9A and offer only no reset or data logger. Other meters use register 232 and
 * six choices, each mapped to its own ConfigurationCommunication reset call. Reading never
 * contacts the device.
 */
using System.Collections.Generic;
using Metertool.Localization;

namespace PeldaVex.ConfigView
{
    internal class ResetTab : RegistersTab
    {
        /// <summary>
        /// The base class keeps its own copy of the address; these are set by the constructor.
        /// </summary>
        private readonly byte _destinationAddress;
        /// <summary>
        /// Chosen once in the constructor; SetValue interprets selections by it, so it must agree
        /// with the choice list built there.
        /// </summary>
        private readonly bool _useEeprom;

        /// <summary>
        /// One choice list; its values are the selections SetValue runs (EEPROM meters: 0 and 1 only).
        /// </summary>
        public ResetTab(Requirements requirements = Requirements.None, bool useEeprom = false, uint minVersion = 0, byte destinationAddress = 63)
            : base(Resources.Reset, RegisterType.StandardRegister, requirements, new List<IItems>
            {
                new RegisterItem(useEeprom ? (ushort)0x0D9A : (ushort)232, Resources.Reset, "", null, null, new List<AllowedItem>
                {
                    new AllowedItem(0, Resources.NoReset), new AllowedItem(1, Resources.DataLogger), new AllowedItem(2, Resources.TotalOperationHourCounter),
                    new AllowedItem(3, Resources.UserOperationHourCounter), new AllowedItem(4, Resources.TotalErrorCounter), new AllowedItem(5, Resources.TotalReset)
                }.GetRange(0, useEeprom ? 2 : 6))
            }, minVersion, destinationAddress)
        {
            _useEeprom = useEeprom;
            _destinationAddress = destinationAddress;
        }

	    /// <summary>
	    /// Always reports selection 0, no reset, and succeeds, so the screen starts with nothing
	    /// pending.
	    /// </summary>
	    public override bool GetValue(out object registerValue, out string errorMessage, out string stackTraceIfError)
	    {
		    errorMessage = stackTraceIfError = "";
		    registerValue = new List<decimal> { 0 };
		    return true;
	    }

	    public override bool SetValue(object registerValue, out string errorMessage, out string stackTraceIfError)
	    {
		    errorMessage = stackTraceIfError = "";
            // Only the first list element is used; an empty list throws when it is read.
            if (registerValue is List<decimal> item)
            {
                if (_useEeprom)
                {
                    switch (item[0])
                    {
                        case 0:
                            return true;
                        case 1:
                            // Writes a single 0xff byte at the same address that the constructor
                            // uses as the register id.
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

            // Reached for a value that is not a list or for an unlisted selection, such as 2 on an
            // EEPROM meter; errorMessage stays empty.
            return false;
        }
    }
}
