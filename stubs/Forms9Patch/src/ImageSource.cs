// Stands in for Forms9Patch's ImageSource factory (embedded multi-resolution images).
using System;
using System.Linq;

namespace Forms9Patch
{
    public static class ImageSource
    {
        /// <summary>
        /// Finds the embedded resource with this id in any loaded assembly. Returns null when no
        /// assembly holds it, so a missing image leaves the view blank instead of throwing.
        /// </summary>
        public static global::Xamarin.Forms.ImageSource FromMultiResource(string resourceId)
        {
            if (string.IsNullOrEmpty(resourceId))
                return null;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                string[] names;
                try { names = assembly.GetManifestResourceNames(); }
                catch (NotSupportedException) { continue; }
                if (names.Contains(resourceId))
                    return global::Xamarin.Forms.ImageSource.FromStream(() => assembly.GetManifestResourceStream(resourceId));
            }
            return null;
        }
    }
}
