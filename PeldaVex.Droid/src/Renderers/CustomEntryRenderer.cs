/*
 * Android renderer registered for every Xamarin.Forms Entry that keeps the standard text field but
 * swaps its native background for a transparent one once the element is attached.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

using PeldaVex.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Entry), typeof(CustomEntryRenderer))]
namespace PeldaVex.Droid.Renderers
{
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context)
        {
            AutoPackage = false;
        }
       
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            //remove bottom line
            if (Control != null)
            {
                // The null check matters because Control only exists once the base call has
                // created the native text field; replacing its background drawable also drops the
                // default underline.
                Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
            }
        }
    }
}
