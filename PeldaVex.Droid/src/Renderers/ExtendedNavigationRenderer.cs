/*
 * Declares a class with only a parameterless constructor, no base type and no renderer
 * registration.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


namespace PeldaVex.Droid.Renderers
{
    class ExtendedNavigationRenderer
    {
        public ExtendedNavigationRenderer() { }
    }
}
