/*
 * Lets the user set a PIN by typing it twice. When both entries are filled and equal, a salted
 * hash of the PIN is stored in Preferences, the login attempt counter and signup flag are reset,
 * and the logged-in user goes to the login success callback. Any other input shows an error and
 * clears both entries.
 */
using PeldaVex.Mobile.Login.Helpers;
using PeldaVex.Mobile.Login.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Metertool.Localization;

namespace PeldaVex.Mobile.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PincodeSetupPage : ContentPage
    {

        public PincodeSetupPage()
        {
            InitializeComponent();
        }

        async void Setup_Pincode_Click(Object sender, EventArgs e)
        {
            if (!Pincode_Entered.PINValue.Equals("") && !Pincode_Confirmed.PINValue.Equals(""))
            {
                if (Pincode_Entered.PINValue.Equals(Pincode_Confirmed.PINValue))
                {
                    // The salt comes from the stored "userId" preference, and the hash is
                    // Base64-encoded so it fits a string preference.
                    Preferences.Set("storedHash", Convert.ToBase64String(PasswordHash.GenerateSaltedHash(Preferences.Get("userId", ""), Pincode_Entered.PINValue)));
                    // A new PIN starts with all its tries.
                    Common.Preferences.LogInAttemptCounter = 0;
                    GeneralHelpers.SignupClicked = false;
                    // The hash and counter are already saved by the time the callback runs.
                    await LoginMaster.mloginSuccessCallback(LoginMaster.GetLoggedInUser());
                    
                }
                else
                {
                    pin_error_message.Text = Metertool.Localization.Resources.TheTwoPincodesDoesNotMatch;
                    Pincode_Confirmed.PINValue = "";
                    Pincode_Entered.PINValue = "";
                }

                
            }
            else
            {
                // An empty entry gets the same mismatch message as two different PINs.
                pin_error_message.Text = Metertool.Localization.Resources.TheTwoPincodesDoesNotMatch;
                Pincode_Confirmed.PINValue = "";
                Pincode_Entered.PINValue = "";
            }
        }

        void First_Pin_Entered(Object sender, EventArgs e)
        {

        }

        void Pin_Entered(Object sender, EventArgs e)
        {            
            if (!Pincode_Entered.PINValue.Equals("") && !Pincode_Entered.PINValue.Equals(Pincode_Confirmed.PINValue))
            {
                // Both entries are cleared so the user types the PIN again.
                pin_error_message.Text = Metertool.Localization.Resources.WrongPincodePleaseTryAgain;
                Pincode_Confirmed.PINValue = "";
                Pincode_Entered.PINValue = "";
            }
        }


    }
}
