/*
 * Asks the user to confirm a PIN reset; on confirmation it clears all stored preferences and opens
 * a new login page. The optional activity delegate is kept and also handed to Models.PublicClient.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Metertool.Localization;


namespace PeldaVex.Mobile.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPincodePage : ContentPage
    {
        Func<object> _activity;
        public ResetPincodePage()
        {
            InitializeComponent();
        }
        public ResetPincodePage(Func<object> activity)
        {
            InitializeComponent();
            _activity = activity;
            Models.PublicClient.activity = activity;
        }

        async void Confirm_Reset_Pincode(object sender, EventArgs e)
        {
            if (await DisplayAlert(Metertool.Localization.Resources.Warning, Metertool.Localization.Resources.DoYouWantToResetPinCode, Metertool.Localization.Resources.Yes, Metertool.Localization.Resources.No))
            {
                // Clears every key saved through Preferences, not only the PIN, so any other
                // stored settings are lost too.
                Xamarin.Essentials.Preferences.Clear();
                await Navigation.PushAsync(new LoginPage());
            }
        }
    }
}
