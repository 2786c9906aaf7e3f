/*
 * Android renderer for every NavigationPage that lets the shared App object decide whether a back
 * navigation may happen. Each pop first asks App.OnSoftwareBackPressed, and the page is popped
 * only when that call returns true.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Caliburn.Micro;
using Java.Lang;
using PeldaVex.Droid.Renderers;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: ExportRenderer(typeof(NavigationPage), typeof(ExtendedNavigationPageRenderer))]
namespace PeldaVex.Droid.Renderers
{
    internal class ExtendedNavigationPageRenderer : NavigationPageRenderer
    {
        public ExtendedNavigationPageRenderer(Context context) : base(context) { }

        protected override async Task<bool> OnPopViewAsync(Xamarin.Forms.Page page, bool animated)
        {
            // The App is resolved from the Caliburn.Micro IoC container on each pop rather than
            // cached.
            App app = IoC.Get<App>();
            // A null App or a false answer returns false without calling the base, so the page
            // stays on the stack.
            if (app != null && await app.OnSoftwareBackPressed())
            {
                return await base.OnPopViewAsync(page, animated);
            }
            else
                return false;
        }
    }
}
