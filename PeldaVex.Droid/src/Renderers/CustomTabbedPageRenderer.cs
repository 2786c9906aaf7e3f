/*
 * Changes the look of every TabbedPage on Android. After each layout pass it searches its own view
 * tree for a BottomNavigationView. If one is found, the bar gets a background that paints a thin,
 * half-transparent gray line along its top edge. The page itself then gets a light gray
 * background.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Google.Android.Material.BottomNavigation;
using PeldaVex.Droid.Renderers;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using Paint = Android.Graphics.Paint;
using R = Android.Resource;
using Color = Android.Graphics.Color;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(TabbedPage), typeof(CustomTabbedPageRenderer))]
namespace PeldaVex.Droid.Renderers
{
    public class CustomTabbedPageRenderer : TabbedPageRenderer
    {
        /// <summary>
        /// Assigned again on every OnLayout. It is null when the tree has no bottom bar, and then
        /// the line is skipped.
        /// </summary>
        private BottomNavigationView _bottomNavigationView;

        public CustomTabbedPageRenderer( Context context) : base(context)
        {
        }

        /// <summary>
        /// Rebuilt on every layout pass so the line follows changes in bar height.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // The base layout runs first so the bar's Height, read below, matches this pass.
            base.OnLayout(changed, l, t, r, b);

            _bottomNavigationView = FindBottomNavigationView(this);

            // Color of bottombarline
            ShapeDrawable colorDrawable = new ShapeDrawable();
            // 127 of 255 gives about half opacity.
            colorDrawable.Alpha = 127;
            colorDrawable.Paint.Color = Android.Graphics.Color.ParseColor("#737373");
            colorDrawable.Paint.SetStyle(Android.Graphics.Paint.Style.Fill);

             // The drawable has a single layer, so the inset below can shrink the fill to a strip.
             var l1 = new LayerDrawable(new Drawable[] { colorDrawable });
            // Bottom inset of height minus 3 leaves a 3-pixel strip at the top; at 168 pixels the
            // inset is 165.
            if (_bottomNavigationView != null)
            {
                l1.SetLayerInset(0, 0, 0, 0, _bottomNavigationView.Height - 3);

                _bottomNavigationView.SetBackground(l1);
            }


            // This runs whether or not a bar was found.
            this.SetBackgroundColor(Android.Graphics.Color.ParseColor("#E0E0E0"));
        }

        /// <summary>
        /// Searches depth first in child order, entering a nested group before checking its later
        /// siblings. It returns the first match, or null if none exists.
        /// </summary>
        private static BottomNavigationView FindBottomNavigationView(Android.Views.ViewGroup group)
        {
            for (int i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                if (child is BottomNavigationView navigationView)
                    return navigationView;
                if (child is Android.Views.ViewGroup childGroup)
                {
                    var found = FindBottomNavigationView(childGroup);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }
    }
}
