/*
 * A validation rule for any type T with a settable message; Validate returns false for every
 * value.
 */
namespace PeldaVex.ConfigView
{
    public class OnlyNumericRule<T> : IValidationRule<T>
    {
        public OnlyNumericRule()
        {
        }

        public string ValidationMessage
        {
            get;
            set;
        }

        public bool Validate(T value)
        {
            return false;
        }
    }
}
