using System.Collections.Generic;

namespace PeldaVex.Common.ViewModels
{
    /// <summary>
    /// The content of one stored readout, flattened for one worksheet: the serial or customer number,
    /// the column headers, every register value row by row, and the unit and in-use flag per register.
    /// </summary>
    public class CustomRegisterParent
    {
        public object SerialNumber { get; set; } = "";

        public object CustomerNo { get; set; } = "";

        public List<CustomRegister> Headers { get; } = new List<CustomRegister>();

        public List<CustomRegister> Register { get; } = new List<CustomRegister>();

        public List<CustomRegister> RegisterUnit { get; } = new List<CustomRegister>();

        public List<CustomRegister> RegisterInUse { get; } = new List<CustomRegister>();
    }
}
