/*
 * Opens the device's mail composer with an empty body, addressed to the feedback mailbox, with the
 * app version in the subject. Apart from this action the page has only its icon and title.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Caliburn.Micro;
using Metertool.Localization;
using PeldaVex.LogView;
using PeldaVex.LogView.Common;

namespace PeldaVex.ViewModels
{
    public class FeedbackViewModel : Screen
    {
        public string Icon { get; } = "PeldaVex.Icons.UI.ic_feedback_24px.svg";

        public FeedbackViewModel()
        {
            DisplayName = Resources.Feedback;
        }

        public async void OnGiveFeedback()
        {
            try
            {
                var message = new EmailMessage
                {
                    Subject = "MTX feedback" + " (" + Resources.AppVersion + ": " + VersionTracking.CurrentVersion + ")",
                    Body = "",
                    To = new List<string>() { Resources.FeedbackMail }
                    
                };
                // Errors, including a device without mail support, end in the handlers below
                // because this async void method has no caller to receive them.
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
            }
            catch (Exception)
            {
            }
        }
    }
}
