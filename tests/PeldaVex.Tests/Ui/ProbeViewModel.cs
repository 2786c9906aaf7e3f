using System.Collections.Generic;
using Caliburn.Micro;

namespace PeldaVex.Tests.Ui
{
    public class ProbeViewModel : Screen
    {
        public List<object[]> Calls { get; } = new List<object[]>();

        public string Row => "row 1";

        public void Pick(string text, bool keep, char digit) => Calls.Add(new object[] { text, keep, digit });

        private void Drop(object row, bool on) => Calls.Add(new object[] { row, on });
    }
}
