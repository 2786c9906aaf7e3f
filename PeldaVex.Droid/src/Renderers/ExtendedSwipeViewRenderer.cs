/*
 * Renderer registered for the project's own SwipeView component, built on the Xamarin.Forms
 * SwipeViewRenderer.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using PeldaVex.Droid.Renderers;
using PeldaVex.Views.Components.SwipeView;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SwipeView), typeof(ExtendedSwipeViewRenderer))]
namespace PeldaVex.Droid.Renderers
{
    class ExtendedSwipeViewRenderer : SwipeViewRenderer
    {
        public ExtendedSwipeViewRenderer(Context context) : base(context) { }

        /// <summary>
        /// The body is empty and the base is not called, so the base renderer's attach-to-window
        /// handling is skipped.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            
        }
    }
}
