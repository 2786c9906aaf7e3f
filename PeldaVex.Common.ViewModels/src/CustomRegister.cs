namespace PeldaVex.Common.ViewModels
{
    /// <summary>
    /// One named value from a stored readout table; FullHeader starts as the name and is replaced by
    /// the localized name and unit when the sheet headers are built.
    /// </summary>
    public class CustomRegister
    {
        public CustomRegister(string register, object value)
        {
            Register = register;
            RegisterValue = value;
            FullHeader = register;
        }

        public string Register { get; }

        public object RegisterValue { get; }

        public string FullHeader { get; set; }
    }
}
