/*
 * Numeric cell at reference header plus index, so column B and row 5 give B5; the text becomes the
 * raw cell value.
 */
using DocumentFormat.OpenXml.Spreadsheet;

namespace PeldaVex.Common.ViewModels.FileShare
{
    internal class NumberCell : Cell
    {
        public NumberCell(string header, string text, int index)
        {
            this.DataType = CellValues.Number;
            this.CellReference = header + index.ToString();
            this.CellValue = new CellValue(text);
        }
    }
}
