/*
 * Resolves an embedded image resource named in XAML by searching the app domain's loaded
 * assemblies for one that holds it, then builds an image source tied to that assembly. Without a
 * name it returns null.
 */
namespace PeldaVex.Mobile.Common
{
    using System;
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [ContentProperty(nameof(Source))]
    public class ImageSvgResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
            {
                return null;
            }

            var svgImageSource = default(ImageSource);
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (assemblies == null)
            {
                svgImageSource = ImageSource.FromResource(Source);
            }
            else
            {
                foreach (var assembly in assemblies)
                {
                    // Dynamic assemblies are skipped because they do not support listing manifest
                    // resources.
                    if (assembly.IsDynamic)
                    {
                        continue;
                    }

                    // This is an ordinal, case-sensitive prefix test, so a resource whose name
                    // begins with Source counts. The first assembly in GetAssemblies order that
                    // matches wins, and if none matches, the result stays null.
                    var matchResource = assembly.GetManifestResourceNames()
                                                .Any(id => id.StartsWith(Source, StringComparison.Ordinal));

                    if (matchResource)
                    {
                        svgImageSource = ImageSource.FromResource(Source, assembly);
                        break;
                    }
                }
            }

            return svgImageSource;
        }
    }
}
