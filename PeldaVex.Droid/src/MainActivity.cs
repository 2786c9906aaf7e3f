/*
 * Hosts the Xamarin.Forms app as the launcher activity. OnCreate sets layouts and the license,
 * initialises the platform libraries, then resolves the App singleton from the container built by
 * Application and loads it. The back button and toolbar Home both ask App.OnBackPressed; for back,
 * a true result sends the task to the home screen instead of closing the activity. Permission and
 * activity results are passed to Xamarin.Essentials, ZXing and MSAL. MsalActivity receives the
 * browser redirect that ends an interactive sign-in.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Caliburn.Micro;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using Microsoft.Identity.Client;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using ZXing.Mobile;
using Syncfusion.Licensing;

namespace PeldaVex.Droid
{
    /// <summary>
    /// SingleTop plus the orientation and screen size changes keep rotation from recreating the
    /// activity, and the USB filter with device_filter lets a matching attached device launch it.
    /// </summary>
    [global::Android.App.ActivityAttribute(Label = "PeldaVex", Icon = "@drawable/meter_tool_x_icon_128x128", Theme = "@style/MyTheme.Splash", MainLauncher = true, LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop, ConfigurationChanges =  global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
	[global::Android.App.IntentFilterAttribute(new string[] { "android.hardware.usb.action.USB_DEVICE_ATTACHED" })]
	[global::Android.App.MetaDataAttribute("android.hardware.usb.action.USB_DEVICE_ATTACHED", Resource = "@xml/device_filter")]
	public class MainActivity : FormsAppCompatActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			// Set before base.OnCreate, which reads these layouts.
			TabLayoutResource = Resource.Layout.Tabbar;
			ToolbarResource = Resource.Layout.Toolbar;
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			SyncfusionLicenseProvider.RegisterLicense("<syncfusion-license-key>");

			base.OnCreate(savedInstanceState);

			// Flags must be set before Forms.Init.
			Forms.SetFlags("SwipeView_Experimental", "Expander_Experimental", "RadioButton_Experimental");
			Xamarin.Essentials.Platform.Init(this, savedInstanceState);
			Forms.Init(this, savedInstanceState);
			FormsMaterial.Init(this, savedInstanceState);

			Forms9Patch.Droid.Settings.Initialize(this);
			Xamarin.Forms.Svg.Droid.SvgImage.Init(this);
			Rg.Plugins.Popup.Popup.Init(this);

			// Resolved only after Forms.Init, since a Forms Application cannot be built earlier.
			var app = IoC.Get<App>();
			ZXing.Net.Mobile.Forms.Android.Platform.Init();
			LoadApplication(app);
		}

		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			// Adds a flag to the saved state before the base class writes its own.
			outState.PutBoolean("Saved", true);

			base.OnSaveInstanceState(outState);
		}

		protected override void OnResume()
		{
			base.OnResume();
		}
		public override void OnBackPressed()
		{
			// base.OnBackPressed is never called; when App returns true, a home intent backgrounds
			// the task while this activity stays alive.
			var back = IoC.Get<App>().OnBackPressed();
			if (back)
			{
				Intent intent = new Intent(Intent.ActionMain);
				intent.AddCategory(Intent.CategoryHome);
				intent.SetFlags(ActivityFlags.NewTask);
				StartActivity(intent);
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
		{
			Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
			// ZXing keeps its own permission handler, so camera requests from the scanner need
			// this call too.
			ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		public override bool OnOptionsItemSelected(global::Android.Views.IMenuItem item)
		{
			if (item.ItemId == global::Android.Resource.Id.Home)
			{
				var back = IoC.Get<App>().OnBackPressed();
				// App's answer is returned as the "handled" result for the toolbar Up button.
				return back;
			}

			return base.OnOptionsItemSelected(item);
		}

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
		}

		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			// Passes the result back to MSAL so a pending interactive sign-in can complete.
			AuthenticationContinuationHelper.SetAuthenticationContinuationEventArgs(requestCode, resultCode, data);
		}
	}

	/// <summary>
	/// The host "auth" and scheme "msal" plus the client id form the redirect address, so this
	/// activity catches the browser's return.
	/// </summary>
	[global::Android.App.IntentFilterAttribute(new string[] { "android.intent.action.VIEW" }, Categories = new string[] { "android.intent.category.BROWSABLE", "android.intent.category.DEFAULT" }, DataHost = "auth", DataScheme = "msal00000000-0000-0000-0000-000000000000")]
	[global::Android.App.ActivityAttribute]
	public class MsalActivity : BrowserTabActivity
	{
	}
}
