/*
 * Code-behind for a XAML-compiled view that exposes a text and a color as bindable properties.
 * Markup, styles or data bindings can set these values. The two CLR properties only read and write
 * the stored values.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Mobile.Common.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Seperator : ContentView
    {
        /// <summary>
        /// The default is an empty string, so the text is not null until something sets it.
        /// </summary>
        public static readonly BindableProperty SeperatorTextProperty = BindableProperty.Create(
            propertyName:"SeperatorText",
            returnType:typeof(string),
            declaringType:typeof(Seperator),
            defaultValue: "");

        /// <summary>
        /// Color.Default leaves the platform's default color in place until a value is assigned.
        /// </summary>
        public static readonly BindableProperty SeperatorColorProperty = BindableProperty.Create(
            propertyName: "SeperatorColor",
            returnType: typeof(Color),
            declaringType: typeof(Seperator),
            defaultValue: Color.Default);

        public Seperator()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keep this wrapper to GetValue and SetValue only, because bindings and XAML can set the
        /// bindable property directly and skip any added logic.
        /// </summary>
        public string SeperatorText
        {
            get => (string)GetValue(SeperatorTextProperty);
            set => SetValue(SeperatorTextProperty, value);
        }

        public Color SeperatorColor
        {
            get => (Color)GetValue(SeperatorColorProperty);
            set => SetValue(SeperatorColorProperty, value);
        }
    }
}
