/*
 * Passes a string only when it is neither null nor empty; ValidationMessage is a plain settable
 * text.
 */
namespace PeldaVex.ConfigView
{
    public class NotEmptyRule : IValidationRule<string>
    {
        public NotEmptyRule()
        {
        }

        public string ValidationMessage
        {
            get;
            set;
        }

        public bool Validate(string value)
        {
            return !string.IsNullOrEmpty(value);
        }
    }
}
