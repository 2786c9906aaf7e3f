/*
 * Text cell stored as an inline string, not in a shared string table, and addressed like
 * NumberCell, so column A and row 1 give A1.
 */
using DocumentFormat.OpenXml.Spreadsheet;

namespace PeldaVex.Common.ViewModels.FileShare
{
    internal class TextCell : Cell
    {
        public TextCell(string header, string text, int index)
        {
            this.DataType = CellValues.InlineString;
            this.CellReference = header + index.ToString();
            this.InlineString = new InlineString() { Text = new Text(text) };
        }
    }
}
