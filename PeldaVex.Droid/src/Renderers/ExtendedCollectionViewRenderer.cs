/*
 * Android renderer registered for every CollectionView that leaves the base behaviour intact and
 * only stops the native scrollbars from fading out.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using PeldaVex.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CollectionView), typeof(ExtendedCollectionViewRenderer))]
namespace PeldaVex.Droid.Renderers
{
    class ExtendedCollectionViewRenderer : CollectionViewRenderer
    {
        public ExtendedCollectionViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ItemsView> elementChangedEvent)
        {
            base.OnElementChanged(elementChangedEvent);
            // Applied after the base setup; with fading disabled the scrollbar stays drawn while
            // the list is idle instead of hiding itself.
            this.ScrollbarFadingEnabled = false;
        }
    }
}
