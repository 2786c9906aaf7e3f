/*
 * Number cell that adds nothing to NumberCell and keeps its type, reference and value.
 */
using DocumentFormat.OpenXml.Spreadsheet;

namespace PeldaVex.Common.ViewModels.FileShare
{
    internal class FormatedNumberCell : NumberCell
    {
        public FormatedNumberCell(string header, string text, int index)
            : base(header, text, index)
        {

        }
    }
}
