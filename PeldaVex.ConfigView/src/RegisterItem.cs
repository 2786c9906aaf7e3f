/*
 * Holds one device register's description as immutable data: its id, texts, allowed ranges,
 * optional choice list, display format and enabled flag. Both constructors fill the same
 * properties, and Id repeats RegisterId so the item can be handled through IItems.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView
{
    public class RegisterItem : IItems
    {
	    /// <summary>
	    /// A missing bound becomes an empty list rather than null, so a null min with max 10 gives
	    /// MinValues {} and MaxValues {10}.
	    /// </summary>
	    public RegisterItem(ushort registerId, string headline, string description, decimal? minValues, decimal? maxValues, bool isEnabled = true)
	    {
		    RegisterId = registerId;
		    Headline = headline;
		    Description = description;
		    MinValues = minValues.HasValue ? new List<decimal> { minValues.Value } : new List<decimal>();
		    MaxValues = maxValues.HasValue ? new List<decimal> { maxValues.Value } : new List<decimal>();
		    AllowedItems = null;
		    Format = "";
		    IsEnabled = isEnabled;
	    }
        
        /// <summary>
        /// Lists are stored as passed, so omitted bounds or choices stay null here.
        /// </summary>
        public RegisterItem(ushort registerId, string headline = "", string description = "", List<decimal> minValues = null, List<decimal> maxValues = null, List<AllowedItem> allowedItems = null, string format = "", bool isEnabled = true)
        {
            RegisterId = registerId;
            Headline = headline;
            Description = description;
            MinValues = minValues;
            MaxValues = maxValues;
            AllowedItems = allowedItems;
            Format = format;
            IsEnabled = isEnabled;
        }

        public ushort RegisterId { get; }
        public string Headline { get; }
        public string Description { get; }
        public List<decimal> MinValues { get; }
        public List<decimal> MaxValues { get; }
        public List<AllowedItem> AllowedItems { get; }
        public string Format { get; }
        public bool IsEnabled { get; }
        public ushort Id => RegisterId;
    }
}
