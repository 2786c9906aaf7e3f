/*
 * Immutable pair of a decimal value with its description and an optional image, which defaults to
 * null when omitted.
 */
namespace PeldaVex.ConfigView
{
    public class AllowedItem
    {
        public AllowedItem(decimal value, string description, string image=null)
        {
            Value = value;
            Description = description;
            Image = image;
        }

        public decimal Value { get; }
        public string Description { get; }
        public string Image { get; }
    }
}
