/*
 * XAML markup extension that turns its Source string into a Forms9Patch multi-resource image
 * source, and yields null while Source is unset.
 */
using System;
using Forms9Patch;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Icons.Utility
{
    /// <summary>
    /// ContentProperty lets XAML give Source as the extension's positional argument.
    /// </summary>
    [ContentProperty("Source")]
    public class ImageMultiResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
                return null;
            return Forms9Patch.ImageSource.FromMultiResource(Source);
        }
    }
}
