/*
 * Describes one configurable register item: its id and texts, lists of minimum and maximum values,
 * allowed choices, display format and an enabled flag.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView
{
    public interface IItems
    {
        ushort Id { get; }
        string Headline { get; }
        string Description { get; }
        List<decimal> MinValues { get; }
        List<decimal> MaxValues { get; }
        List<AllowedItem> AllowedItems { get;}
        string Format { get; }
        bool IsEnabled { get; }
    }
}
