/*
 * Backs an About page with an icon resource name, a three-paragraph about text and a version
 * label, all built once when the object is created. Its one action pushes the open-source licences
 * page through the navigation adapter given to the constructor.
 */
using System;
using Xamarin.Essentials;
using Caliburn.Micro;
using Metertool.Localization;
using PeldaVex.LogView;
using PeldaVex.LogView.Common;

namespace PeldaVex.ViewModels
{
    public class AboutViewModel : Screen
    {
        private ExtendedNavigationPageAdapter m_navigationService;

        public string Icon { get; } = "PeldaVex.Icons.UI.ic_info_24px.svg";

        /// <summary>
        /// The verbatim interpolated string keeps its literal blank lines, so the three localized
        /// texts appear as separate paragraphs.
        /// </summary>
        public string AboutText { get; } = $@"{Resources.AboutText1}

{Resources.AboutText2}

{Resources.AboutText3}";

        public string VersionText { get; } = Resources.AppVersion + ": " + VersionTracking.CurrentVersion;

        public AboutViewModel(ExtendedNavigationPageAdapter navigationService)
        {
            DisplayName = Metertool.Localization.Resources.About;
            m_navigationService = navigationService;
        }

        public async void OnOpenSourceLicences()
        {
            try
            {
                await ((Caliburn.Micro.Xamarin.Forms.NavigationPageAdapter)m_navigationService).NavigateToViewModelAsync<OpenSourceLicencesViewModel>(null, true);
            }
            catch (Exception e)
            {
            }
        }
    }
}
