/*
 * Shows help text and opens the device's mail composer addressed to the help desk, with the app
 * version in the subject line.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Caliburn.Micro;
using Metertool.Localization;
using PeldaVex.LogView.Common;
using PeldaVex.LogView;

namespace PeldaVex.ViewModels
{
    public class ContactHelpViewModel : Screen
    {
        public string Icon { get; } = "PeldaVex.Icons.UI.ic_help_24px.svg";

        public ContactHelpViewModel()
        {
            DisplayName = Metertool.Localization.Resources.HelpDesk;
        }

        protected override void OnViewLoaded(object view)
        {
            // The display name is announced again when the view loads, so a title bound to it
            // picks up the value set in the constructor.
            NotifyOfPropertyChange(() => DisplayName);
        }

        public string HelpText { get { return Resources.HelpText; } }

        public async void OnContact()
        {
            try
            {
                var message = new EmailMessage
                {
                    Subject = "MTX support" + " (" + Resources.AppVersion + ": " + VersionTracking.CurrentVersion+ ")",
                    Body = "",
                    To = new List<string>() { Resources.HelpDeskMail }
                };
                // Email.ComposeAsync throws FeatureNotSupportedException where the device cannot
                // compose mail. That error and any other end in the handlers below, because an
                // exception escaping an async void method reaches no caller.
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException fbsEx)
            {
            }
            catch (Exception e)
            {
            }
        }
    }
}
