/*
 * Signs a user in through an interactive MSAL login, reads claims from the returned ID token,
 * saves them to Preferences and then opens PIN setup. Sign_In_Click drives the flow:
 * StartLoginLoad swaps the sign-up layout for the loader, and any exception calls EndLoginLoad to
 * restore it and show the error label. When the token has no user_id claim, nothing is saved and
 * the loader stays shown.
 */
using System;
using System.Linq;
using System.IdentityModel.Tokens.Jwt;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.Identity.Client;
using PeldaVex.Mobile.Login.Models;

namespace PeldaVex.Mobile.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage() => InitializeComponent();

        async Task loginSuccesAsync(string userId, string userName, string userEmail, string tenant)
        {
            Preferences.Set("userId", userId);
            Preferences.Set("userName", userName);
            Preferences.Set("userEmail", userEmail);
            Preferences.Set("tenantName", tenant);
            // Stores device-local time, not UTC.
            Preferences.Set("LoginTime", DateTime.Now);
            await Navigation.PushAsync(new PincodeSetupPage());
        }

        void StartLoginLoad()
        {
            // This shared flag is set here and never cleared in this class.
            Helpers.GeneralHelpers.SignupClicked = true;
            Signup_Layout.IsVisible = false;
            Loader_Layout.IsVisible = true;
        }

        void EndLoginLoad()
        {
            Login_Error_Label.IsVisible = true;
            Loader_Layout.IsVisible = false;
            Signup_Layout.IsVisible = true;
        }

        private async void Sign_In_Click(object sender, System.EventArgs e)
        {
            StartLoginLoad();
            try
            {
                // The first cached account, or null if none, is only a hint; ForceLogin still asks
                // for credentials. The accounts lookup blocks on its task.
                var result = await PublicClient.PublicClientApp
                                    .AcquireTokenInteractive(PublicClient.ApiScopes)
                                    .WithAccount(PublicClient.PublicClientApp.GetAccountsAsync().Result.FirstOrDefault())
                                    .WithPrompt(Prompt.ForceLogin)
                                    .ExecuteAsync();

                var handler = new JwtSecurityTokenHandler();
                var jsonToken = handler.ReadJwtToken(result.IdToken);
                // Claim types match ordinally, so case matters; a missing claim yields null.
                string name = jsonToken.Claims.FirstOrDefault(x => x.Type.Equals("name", StringComparison.Ordinal))?.Value;
                string user_id = jsonToken.Claims.FirstOrDefault(x => x.Type.Equals("user_id", StringComparison.Ordinal))?.Value;
                string user_name = jsonToken.Claims.FirstOrDefault(x => x.Type.Equals("user_name", StringComparison.Ordinal))?.Value;
                string tenant_name = jsonToken.Claims.FirstOrDefault(x => x.Type.Equals("tenant_name", StringComparison.Ordinal))?.Value;
                if (user_id != null)
                {
                    // The name claim becomes userName and the user_name claim becomes userEmail.
                    await loginSuccesAsync(user_id, name, user_name, tenant_name);
                }
            }
            catch (MsalServiceException)
            {
                EndLoginLoad();
            }
            catch (MsalClientException)
            {
                EndLoginLoad();
            }
            catch (Exception)
            {
                EndLoginLoad();
            }
        }
    }
}
