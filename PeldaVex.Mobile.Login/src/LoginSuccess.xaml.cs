using System;
using PeldaVex.Mobile.Login.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace PeldaVex.Mobile.Login
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginSuccess : ContentPage
    {

        public LoginSuccess()
        {
            InitializeComponent();

            //Reset the signupClicked flag
            GeneralHelpers.SignupClicked = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            //Pop to root page forgetting about the workflow backstack 
            DropBackstack();
        }

        //Reset the store and logout
        private async void Reset_Test(object sender, EventArgs e)
        {
            // Clears every stored preference, not only sign-in values.
            Preferences.Clear();
            // Pushes onto the existing stack, so the success page stays beneath.
            await Navigation.PushAsync(new LoginPage());

        }
        /// <summary>
        /// Fire-and-forget from OnAppearing, once the page is attached to navigation.
        /// </summary>
        private async void DropBackstack()
        {
            await Navigation.PopToRootAsync();
        }
        
    }
}
