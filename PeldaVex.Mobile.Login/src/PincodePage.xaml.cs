/*
 * Logs a user in by PIN: the page shows the stored email, then recomputes a salted hash from the
 * stored user id and the typed PIN and compares it with the stored hash. A shared attempt counter
 * drives the error text and, from the fifth try, a logout and a restart of the login flow.
 */
using System;
using Forms9Patch;
using PeldaVex.Mobile.Login.Helpers;
using Metertool.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using PeldaVex.Mobile.Common;
using PeldaVex.Mobile.Login.Models;

namespace PeldaVex.Mobile.Login
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PincodePage : ContentPage
	{
		public PincodePage()
		{
			InitializeComponent();
			// Accessing the user email
			email.Text = Preferences.Get("userEmail", "");

			if(Preferences.ContainsKey("FailedToLogin"))
			{
				var loginFailTime = Preferences.Get("FailedToLogin", DateTime.MinValue);

				Device.StartTimer(new TimeSpan(0, 0, 60), () =>
				{
					// Returning true keeps the 60-second timer firing; returning false stops it.
					if(loginFailTime.AddHours(1) <= DateTime.Now)
					{

						return true;
					}

					else
					{

						return false;
					}
				});
			}
		}

		async void Pin_Entered(object sender, EventArgs e)
		{
			// The counter rises before the check, even when no credentials are stored; wrong tries
			// 3 and 4 show 2 and 1 left, and the fifth logs out and shows 0.
			Common.Preferences.LogInAttemptCounter++;
			if (Preferences.ContainsKey("userId") && Preferences.ContainsKey("storedHash"))
			{

				//Recalculates the hash using the user input pin and compares
				if (PasswordHash.ComparePasswordHashes(Preferences.Get("storedHash", ""), Convert.ToBase64String(PasswordHash.GenerateSaltedHash(Preferences.Get("userId", ""), pintest.PINValue))))
				{
					Preferences.Set("LoginTime", DateTime.Now);
					// Reset so the next login starts with a full set of tries.
					Common.Preferences.LogInAttemptCounter = 0;
					await LoginMaster.mloginSuccessCallback(LoginMaster.GetLoggedInUser());
				}
				else if (Common.Preferences.LogInAttemptCounter > 2)
				{
					if (Common.Preferences.LogInAttemptCounter >= 5)
					{
						LoginMaster.Logout();
						LoginMaster.RestartLogin();
					}
					pin_login_error_message.Text = String.Format(Metertool.Localization.Resources.WrongPincodeTriesLeft, 5-Common.Preferences.LogInAttemptCounter);
					pintest.PINValue = "";
				}
				else
				{
					pin_login_error_message.Text = Metertool.Localization.Resources.WrongPincodePleaseTryAgain;
					pintest.PINValue = "";
				}
			}
		}

		async void Reset_Pincode(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new ResetPincodePage());
		}

		protected override void LayoutChildren(double x, double y, double width, double height)
		{
			base.LayoutChildren(x, y, width, height);
			// Focus returns to the PIN box after every layout pass.
			pintest.FocusBox();
		}
	}
}
