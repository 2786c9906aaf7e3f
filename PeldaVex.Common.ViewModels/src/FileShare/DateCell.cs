using System;
using DocumentFormat.OpenXml.Spreadsheet;

namespace PeldaVex.Common.ViewModels.FileShare
{
    /// <summary>
    /// Date cell: the value is stored as an OLE automation date number and shown through the date
    /// format that CustomStylesheet holds at DateFormatIndex.
    /// </summary>
    internal class DateCell : Cell
    {
        public DateCell(string header, DateTime dateTime, int index)
        {
            this.DataType = CellValues.Number;
            this.CellReference = header + index.ToString();
            this.StyleIndex = CustomStylesheet.DateFormatIndex;
            this.CellValue = new CellValue(dateTime.ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
