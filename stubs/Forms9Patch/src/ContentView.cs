// Stands in for Forms9Patch's ContentView (shape, outline and shadow settings).
using Xamarin.Forms;

namespace Forms9Patch
{
    /// <summary>
    /// This stub only stores the shape, outline and shadow settings, and nothing on screen changes
    /// with them, whereas the Forms9Patch ContentView draws them.
    /// </summary>
    public class ContentView : global::Xamarin.Forms.ContentView
    {
        public static readonly BindableProperty ShadowInvertedProperty = BindableProperty.Create(nameof(ShadowInverted), typeof(bool), typeof(ContentView), false);
        public static readonly BindableProperty ElementShapeProperty = BindableProperty.Create(nameof(ElementShape), typeof(ElementShape), typeof(ContentView), ElementShape.Rectangle);
        public static readonly BindableProperty OutlineRadiusProperty = BindableProperty.Create(nameof(OutlineRadius), typeof(float), typeof(ContentView), 0f);
        public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create(nameof(BorderRadius), typeof(float), typeof(ContentView), 0f);

        public bool ShadowInverted
        {
            get => (bool)GetValue(ShadowInvertedProperty);
            set => SetValue(ShadowInvertedProperty, value);
        }

        public ElementShape ElementShape
        {
            get => (ElementShape)GetValue(ElementShapeProperty);
            set => SetValue(ElementShapeProperty, value);
        }

        public float OutlineRadius
        {
            get => (float)GetValue(OutlineRadiusProperty);
            set => SetValue(OutlineRadiusProperty, value);
        }

        public float BorderRadius
        {
            get => (float)GetValue(BorderRadiusProperty);
            set => SetValue(BorderRadiusProperty, value);
        }

        /// <summary>
        /// Images and states held in properties are not in the visual tree: they get this element
        /// as parent (for resources and the binding context) and follow its binding context.
        /// </summary>
        internal static void Adopt(Element parent, object oldChild, object newChild)
        {
            if (oldChild is Element old && old.Parent == parent)
                old.Parent = null;
            if (newChild is Element child)
                child.Parent = parent;
        }

        internal static void PassBindingContext(BindableObject parent, params BindableObject[] children)
        {
            foreach (var child in children)
                if (child != null)
                    SetInheritedBindingContext(child, parent.BindingContext);
        }
    }
}
