using PeldaVex.ConfigView;
using System;
using System.Linq.Expressions;
using Caliburn.Micro;

namespace PeldaVex.ConfigView
{
    public class FormattedVerifyableRegisterViewModel : VerifyAbleRegisterViewModel<decimal>
    {
        private string _format;
        private string _returnFormat;

        public FormattedVerifyableRegisterViewModel(string name, IItems registerItem, string format, params IValidationRule<decimal>[] validators)
            : base(name, registerItem, validators)
        {
            _format = format;
            // Keeps only the literal text of the format. Example: "0 kWh" gives " kWh", which is
            // stripped from input before parsing. When that is the culture's decimal separator (the
            // target date's "00.00" where dates use '.'), the shown value holds it as the decimal
            // point, so it is left in the input.
            _returnFormat = _format.Replace("0", "").Replace("#", "");
            if (_returnFormat == System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                _returnFormat = "";
        }

        public string FormattedValue
        {
            get => Value.ToString(_format);
            set
            {
                decimal.TryParse(_returnFormat != "" ? value.Replace(_returnFormat, "") : value, out var dec);
            }
        }

        /// <summary>
        /// This function is meant to basically overwrite 6 digits after the decimal sign in non-int types so the user could
        /// type full variable without removing '.000000' (i.e. You want to type 256.7, once you type 256. it will overwrite to
        /// 256.000000 and cursor will end up betwenn dots)
        /// </summary>
        /// <param name="value"></param>
        public void FormatValue(string value)
        {
            // Parses with the current culture. On failure Value keeps its old content and the
            // field is marked invalid.
            if (decimal.TryParse(_returnFormat != "" ? value.Replace(_returnFormat, "") : value, out var dec))
                Value = dec;
            else
            {
                IsValid = false;
                RegisterState = RegisterState.ValidationError;
            }
        }

        public override bool Validate()
        {
            // FormattedValue is refreshed only when validation passes.
            var regular = base.Validate();
            if (regular)
                NotifyOfPropertyChange(() => FormattedValue);

            return regular;
        }

    }
}
