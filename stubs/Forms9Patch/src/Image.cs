// Stands in for Forms9Patch's Image and Label (tinted, shaped image; plain label).
using Xamarin.Forms;

namespace Forms9Patch
{
    /// <summary>
    /// This stub stores TintColor and ElementShape without applying them; Forms9Patch tints and
    /// shapes the image.
    /// </summary>
    public class Image : global::Xamarin.Forms.Image
    {
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(Image), Color.Default);
        public static readonly BindableProperty ElementShapeProperty = BindableProperty.Create(nameof(ElementShape), typeof(ElementShape), typeof(Image), ElementShape.Rectangle);

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }

        public ElementShape ElementShape
        {
            get => (ElementShape)GetValue(ElementShapeProperty);
            set => SetValue(ElementShapeProperty, value);
        }
    }

    public class Label : global::Xamarin.Forms.Label
    {
    }
}
