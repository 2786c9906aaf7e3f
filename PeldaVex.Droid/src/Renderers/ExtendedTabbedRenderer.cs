/*
 * Tabbed page renderer deriving from the AppCompat TabbedRenderer; it has no ExportRenderer
 * attribute, so it only takes effect where it is registered some other way.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Google.Android.Material.BottomNavigation;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using Paint = Android.Graphics.Paint;
using R = Android.Resource;
using Color = Android.Graphics.Color;
using System.ComponentModel;
using Xamarin.Forms;
using Microsoft.Identity.Client;

namespace PeldaVex.Droid.Renderers
{
    public class ExtendedTabbedRenderer : TabbedRenderer
    {
        public ExtendedTabbedRenderer(Context context) : base(context) { }

        /// <summary>
        /// Only forwards to the base, so property changes are handled exactly as in TabbedRenderer.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }
    }
}
