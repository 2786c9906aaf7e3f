/*
 * Shows a fixed English change-log text, and when the user confirms, asks the application to show
 * the login page.
 */
using System;
using Xamarin.Essentials;
using Caliburn.Micro;
using Metertool.Localization;
using PeldaVex.LogView;
using PeldaVex.LogView.Common;

namespace PeldaVex.ViewModels
{
    public class FirstLaunchForCurrentVersionViewModel : Screen
    {
        private App m_app;

        /// <summary>
        /// The text is a literal rather than a localized resource, and each dash is followed by a
        /// tab character.
        /// </summary>
        public string ChangeLogText { get; } = @"This version (1.1.1) includes the following changes:
-	UX improvements.
-	Search function
-	QR scanner for T-offset";

        public FirstLaunchForCurrentVersionViewModel(App app)
        {
            DisplayName = Metertool.Localization.Resources.ChangeLog;
            m_app = app;
        }

        public void OnOkClick()
        {
            try
            {               
                // This is the same step the licensing page takes when it is not the first launch
                // of the current version.
                m_app.ShowLogin();
            }
            catch (Exception e)
            {
            }
        }
    }
}
