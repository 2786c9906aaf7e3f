/*
 * Shows the licensing text a user must accept before going on. Opening the conditions hands a
 * fixed document address to the platform launcher. Accepting stores a preference flag, then has
 * the application show the change log on the first launch of this version and the login page
 * otherwise.
 */
using System;
using Xamarin.Essentials;
using Caliburn.Micro;
using Metertool.Localization;
using PeldaVex.LogView;
using PeldaVex.LogView.Common;

namespace PeldaVex.ViewModels
{
    class AcceptGeneralLicensingConditionsViewModel : Screen
    {
        private App m_app;

        public string LicensingText { get; } = $@"{Resources.AboutText2}

{Resources.AboutText3}

{Resources.LicensingConditionsText}";

        public AcceptGeneralLicensingConditionsViewModel(App app)
        {
            DisplayName = Metertool.Localization.Resources.About;
            m_app = app;
        }

        public async void OnOpenGeneralLicensingConditions()
        {
            try
            {
                await Launcher.OpenAsync(new Uri($@"https://www.vendor.example/en-en/-/media/files/software-downloads/Terms-of-license/UN_General_Licensing_Conditions_for_software.pdf"));
            }
            catch (Exception e)
            {
            }
        }

        public void OnAcceptGeneralLicensingConditions()
        {
            try
            {
                // The flag is stored before the branch, so acceptance is kept even if showing the
                // next page throws.
                PeldaVex.LogView.Common.Preferences.GeneralLicensingConditionsAccepted = true;
                if (VersionTracking.IsFirstLaunchForCurrentVersion)
                    m_app.ShowFirstLaunchForCurrentVersion();
                else
                    m_app.ShowLogin();
            }
            catch (Exception e)
            {
            }
        }
    }
}
