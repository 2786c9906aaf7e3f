 /*
  * Lets XAML list resource names as content and get back one Forms9Patch multi-resource image
  * source per name, or null when no list is given.
  */
 namespace PeldaVex.Mobile.Common
{
    using Forms9Patch;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [ContentProperty(nameof(Source))]
    public class ImageListMultiResourceExtension : IMarkupExtension
    {
        public List<string> Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
            {
                return null;
            }

            // Select is deferred, so the image sources are created each time the result is
            // enumerated.
            var images = Source.Select(x => Forms9Patch.ImageSource.FromMultiResource(x));

            return images;
        }
    }
}
