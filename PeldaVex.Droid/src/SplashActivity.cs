/*
 * Declares an Android activity labelled SplashActivity whose creation only runs the base Activity
 * setup.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace PeldaVex.Droid
{
    [Activity(Label = "SplashActivity")]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }
}
