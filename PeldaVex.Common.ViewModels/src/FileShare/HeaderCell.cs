/*
 * Builds an inline-text header cell with a style of its own by appending a new font, fill and cell
 * format to the given stylesheet, then pointing StyleIndex at that format. Each helper appends one
 * element and returns its index, read from the collection's Count before the increment. The
 * stylesheet's Fonts, Fills and CellFormats must therefore already exist, each with Count equal to
 * its number of children. Nothing is reused, so every header cell adds three style entries.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Drawing;
using Color = System.Drawing.Color;
using Font = DocumentFormat.OpenXml.Spreadsheet.Font;

namespace PeldaVex.Common.ViewModels.FileShare
{
    internal class HeaderCell : TextCell
    {
        public HeaderCell(string header, string text, int index, Stylesheet styles, Color fillColour, double? fontSize, bool isBold)
            : base(header, text, index)
        {
            // An empty font name means no FontName element is written.
            UInt32Value fontIndex = CreateFont(styles, "", fontSize, isBold, Color.Black);
            UInt32Value fillIndex = CreateFill(styles, fillColour);
            UInt32Value cellFormat = CreateCellFormat(styles, fontIndex, fillIndex, 0);
            this.StyleIndex = cellFormat;
        }

        private static UInt32Value CreateCellFormat(Stylesheet styleSheet, UInt32Value fontIndex, UInt32Value fillIndex, UInt32Value numberFormatId)
        {
            CellFormat cellFormat = new CellFormat();

            if (fontIndex != null)
            {
                cellFormat.FontId = fontIndex;
            }

            if (fillIndex != null)
            {
                cellFormat.FillId = fillIndex;
            }

            // The constructor passes 0, which converts to a non-null value, so header cells always
            // get the number format id and its apply flag.
            if(numberFormatId != null)
            {
                cellFormat.NumberFormatId = numberFormatId;
                cellFormat.ApplyNumberFormat = BooleanValue.FromBoolean(true);
            }

            styleSheet.CellFormats.Append(cellFormat);
            // With 3 formats present and Count at 3, the new format sits at index 3 and Count
            // becomes 4.
            UInt32Value cellFormatId = styleSheet.CellFormats.Count;
            styleSheet.CellFormats.Count++;

            return cellFormatId;
        }

        private static UInt32Value CreateFill(Stylesheet styleSheet, Color fillColor)
        {
            Fill fill = new Fill(
                new PatternFill(
                    new ForegroundColor { Rgb = "d3d3d3" }
                )
                {
                    // The foreground RGB is fixed; fillColour only decides whether the pattern is
                    // Solid or, for White, None.
                    PatternType = fillColor == Color.White ? PatternValues.None : PatternValues.Solid
                }
            );

            styleSheet.Fills.Append(fill);
            UInt32Value fillId = styleSheet.Fills.Count;
            styleSheet.Fills.Count++;

            return fillId;
        }

        private static UInt32Value CreateFont(Stylesheet styleSheet, string fontName, double? fontSize, bool isBold, Color foreColor)
        {
            Font font = new Font();

            if (!string.IsNullOrEmpty(fontName))
            {
                FontName fn = new FontName() { Val = fontName };
                font.Append(fn);
            }

            if(fontSize.HasValue)
            {
                FontSize fs = new FontSize() { Val = fontSize.Value };
                font.Append(fs);
            }

            if(isBold)
            {
                Bold bld = new Bold();
                font.Append(bld);
            }

            // A fixed RGB colour element is appended last, whatever foreColor holds.
            DocumentFormat.OpenXml.Spreadsheet.Color clr = new DocumentFormat.OpenXml.Spreadsheet.Color() { Rgb = "000000" };
            font.Append(clr);

            styleSheet.Fonts.Append(font);
            UInt32Value fontId = styleSheet.Fonts.Count;
            styleSheet.Fonts.Count++;

            return fontId;
        }
    }
}
