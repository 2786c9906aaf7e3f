/*
 * Declares a source for the from and to indexes of a selected range.
 */
using PeldaVex.Common;
using Metertool.Localization;

namespace PeldaVex.LogView
{
    public interface ISelectRanges
    {
        uint GetFromIndex();
        uint GetToIndex();
    }
}
