/*
 * Android renderer registered for every Xamarin.Forms BoxView that paints the native view a fixed
 * light grey whenever it is laid out.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using PeldaVex.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(BoxView), typeof(CustomBoxViewRenderer))]
namespace PeldaVex.Droid.Renderers
{
    public class CustomBoxViewRenderer : VisualElementRenderer<BoxView>
    {
        public CustomBoxViewRenderer(Context context) : base(context)
        {
            AutoPackage = false;
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // Set after base.OnLayout so the grey is reapplied on every layout pass, even when
            // changed is false.
            this.SetBackgroundColor(Android.Graphics.Color.ParseColor("#E0E0E0"));
        }
    }
}
