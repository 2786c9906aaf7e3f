/*
 * View model for a single clock value. Any actual change to `MeterTime` marks the register
 * `ValueChanged`, and that state is what makes `ConfigurationViewModel.WriteData` program it.
 * Values are stored in the log under key "348" in invariant-culture text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PeldaVex.ConfigView
{
    public class DateAndTimeViewModel : RegisterViewModel
    {
        private DateTime _meterTime;
        
        public DateAndTimeViewModel(DateAndTimeTab registerTab) : base(registerTab)
        {
            RegisterState = RegisterState.NotInitialized;
        }

        public DateTime MeterTime
        {
            get
            {
                return _meterTime;
            }
            set
            {
                // `Set` returns true only when the value differs, so assigning the same time does
                // not mark a change. A successful read also assigns here; the caller then
                // overwrites the state with ReadOk.
                if (Set(ref _meterTime, value))
                    RegisterState = RegisterState.ValueChanged;
            }
        }

        /// <summary>
        /// Captures local time at the moment of the call. The value reaches the meter only on the
        /// next `WriteData`.
        /// </summary>
        public void UsePhoneTime()
        {
            MeterTime = DateTime.Now;
        }

        public override bool GetValue(out string errorMessage, out string stackTraceIfError)
        {
            var result = _register.GetValue(out var registerValue, out errorMessage, out stackTraceIfError);
            if (result)
            {
                MeterTime = (DateTime) registerValue;
            }

            return result;
        }

        public override bool SetValue(out string errorMessage, out string stackTraceIfError)
        {
            var result = _register.SetValue(MeterTime, out errorMessage, out stackTraceIfError);
            if (result)
            {
                FirstValue = MeterTime;
            }

            return result;
        }
        
        public override void SerializeValue(Dictionary<string, string> values)
        {
            var meterTime = MeterTime;
            // `Dictionary.Add` throws `ArgumentException` if key "348" is already present.
            values.Add(348.ToString(), meterTime.ToString(CultureInfo.InvariantCulture));
        }

        public override void DeserializeValue(Dictionary<string, string> values)
        {
            // If the key is missing or the text does not parse, `MeterTime` keeps its current
            // value.
            if (values.TryGetValue(348.ToString(), out var meterTime) && DateTime.TryParse(meterTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result))
            {
                MeterTime = result;
            }
        }

        public override void Clear()
        {
            // Assigning `MinValue` can mark the register `ValueChanged`, so the state must be
            // reset after it.
            MeterTime = DateTime.MinValue;
            RegisterState = RegisterState.NotInitialized;
        }
    }
}
