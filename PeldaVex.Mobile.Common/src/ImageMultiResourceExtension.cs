namespace PeldaVex.Mobile.Common
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Markup extension giving the embedded image with this resource name, from whichever loaded
    /// assembly holds it; null when none does.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class ImageMultiResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
            {
                return null;
            }

            return Forms9Patch.ImageSource.FromMultiResource(Source);
        }
    }
}
