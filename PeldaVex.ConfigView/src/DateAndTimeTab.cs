/*
 * Register tab for the meter clock, with no item list. `GetValue` and `SetValue` pass a `DateTime`
 * through `GetClock` and `SetClock`, and the two enums chosen at construction select which
 * register layout or command each direction uses.
 */
using System;
using Metertool.Localization;

namespace PeldaVex.ConfigView
{
    public class DateAndTimeTab : RegisterTab
    {
        private readonly GetClockType _getClockType;
        private readonly SetClockType _setClockType;
        private readonly byte _destinationAddress;

        public enum GetClockType
        {
            Reg348,
            Reg1002And1003
        }

        public enum SetClockType
        {
            Reg1002And1003,
            Command09
        }

        /// <summary>
        /// The default reads through the Reg348 variant and writes through Reg1002And1003, to
        /// destination address 63.
        /// </summary>
        public DateAndTimeTab(Requirements requirements, GetClockType getClockType = GetClockType.Reg348, SetClockType setClockType = SetClockType.Reg1002And1003, uint minVersion = 0, byte destinationAddress = 63) :
            base(Resources.ChangeDateAndTime, RegisterType.DateAndTime, requirements, null, minVersion)
        {
            _getClockType = getClockType;
            _setClockType = setClockType;
            _destinationAddress = destinationAddress;
        }

        public override bool GetValue(out object registerValue, out string errorMessage, out string stackTraceIfError)
        {
            var result = ConfigurationCommunication.GetClock(_destinationAddress, _getClockType, out var clock, out errorMessage, out stackTraceIfError);
            registerValue = clock;
            return result;
        }

        public override bool SetValue(object registerValue, out string errorMessage, out string stackTraceIfError)
        {
            // The direct cast throws `InvalidCastException` if the value is not a `DateTime`.
            var result = ConfigurationCommunication.SetClock(_destinationAddress, (DateTime) registerValue, _setClockType, out errorMessage, out stackTraceIfError);
            return result;
        }
    }
}
