using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;

namespace PeldaVex.Common.ViewModels.FileShare
{
    /// <summary>
    /// The workbook's starting styles: one default font, the two fills a workbook must have, one
    /// border, the default cell format and a date-time format. HeaderCell appends its own fonts,
    /// fills and formats after these and takes the Count values as their indexes.
    /// </summary>
    internal class CustomStylesheet : Stylesheet
    {
        public const uint DateFormatIndex = 1;

        public CustomStylesheet()
        {
            Fonts = new Fonts(new Font(new FontSize { Val = 11 }, new FontName { Val = "Calibri" })) { Count = 1 };
            Fills = new Fills(
                new Fill(new PatternFill { PatternType = PatternValues.None }),
                new Fill(new PatternFill { PatternType = PatternValues.Gray125 })) { Count = 2 };
            Borders = new Borders(new Border(new LeftBorder(), new RightBorder(), new TopBorder(), new BottomBorder(), new DiagonalBorder())) { Count = 1 };
            CellStyleFormats = new CellStyleFormats(new CellFormat { NumberFormatId = 0, FontId = 0, FillId = 0, BorderId = 0 }) { Count = 1 };
            // Number format 22 is the built-in date and time format.
            CellFormats = new CellFormats(
                new CellFormat { NumberFormatId = 0, FontId = 0, FillId = 0, BorderId = 0, FormatId = 0 },
                new CellFormat { NumberFormatId = 22, FontId = 0, FillId = 0, BorderId = 0, FormatId = 0, ApplyNumberFormat = BooleanValue.FromBoolean(true) }) { Count = 2 };
        }
    }
}
