/*
 * A ContentView whose template puts a small title label above a shadowless frame that holds the
 * view's content. The title text, the frame border colour and the frame background come from the
 * GroupBox's own properties.
 */
namespace PeldaVex.Mobile.Common.Controls
{
    using Xamarin.Forms;

    /// <summary>
    /// A bordered box with a title above it, around the content given as its child.
    /// </summary>
    public class GroupBox : ContentView
    {
        /// <summary>
        /// Defaults to an empty string, so an untitled box still keeps a blank label row above the
        /// frame.
        /// </summary>
        public static readonly BindableProperty BoxTitleProperty = BindableProperty.Create(
            nameof(BoxTitle),
            typeof(string),
            typeof(GroupBox),
            "");

        /// <summary>
        /// Color.Default leaves the Frame's border at the platform's own colour.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(
            nameof(BorderColor),
            typeof(Color),
            typeof(GroupBox),
            Color.Default);

        public GroupBox()
        {
            // The template keeps the user's content (through the ContentPresenter) inside the frame.
            ControlTemplate = new ControlTemplate(() =>
            {
                var title = new Label { FontSize = 12, Margin = new Thickness(4, 0, 0, 2) };
                // The TemplatedParent source ties the label to this GroupBox, so later changes to
                // BoxTitle show without rebuilding the template.
                title.SetBinding(Label.TextProperty, new Binding(nameof(BoxTitle), source: RelativeBindingSource.TemplatedParent));
                var frame = new Frame { HasShadow = false, Padding = new Thickness(4), Content = new ContentPresenter() };
                frame.SetBinding(Frame.BorderColorProperty, new Binding(nameof(BorderColor), source: RelativeBindingSource.TemplatedParent));
                // The box's BackgroundColor is passed on to the frame, so the area inside the
                // border takes that colour.
                frame.SetBinding(VisualElement.BackgroundColorProperty, new Binding(nameof(BackgroundColor), source: RelativeBindingSource.TemplatedParent));
                return new StackLayout { Spacing = 0, Children = { title, frame } };
            });
        }

        public string BoxTitle
        {
            get => (string)GetValue(BoxTitleProperty);
            set => SetValue(BoxTitleProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
    }
}
