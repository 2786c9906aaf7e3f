using System;
using System.Linq;
using Metertool.Localization;
using PeldaVex.Common.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SmtpRelay;
using Xunit;

namespace PeldaVex.Tests.Export
{
    /// <summary>J21: Submit on the rate-app popup mails the ratings through the relay the settings name.</summary>
    [Collection("Forms")]
    public class RateAppMailTests
    {
        [Fact]
        public void SubmitMailsTheRatingsToTheRelayAndClosesThePopup()
        {
            using (var relay = SmtpRelayServer.Start())
            {
                Environment.SetEnvironmentVariable("PELDAVEX_SMTP_HOST", relay.Host);
                Environment.SetEnvironmentVariable("PELDAVEX_SMTP_PORT", relay.Port.ToString());
                try
                {
                    RateAppViewModel.SetDontShowAgain(false);
                    var popup = new PopupPage();
                    PopupNavigation.Instance.PushAsync(popup, true);
                    var rating = new RateAppViewModel { UsefulRating = "4", EaseOfUseRating = "5", Email = "user@example.com", Comment = "Reads fine" };

                    rating.SubmitForm();

                    var mail = Assert.Single(relay.Messages);
                    Assert.Equal(Resources.FeedbackMail, mail.From);
                    Assert.Equal(new[] { Resources.FeedbackMail }, mail.To);
                    var text = mail.Data.Replace("=\r\n", "");
                    Assert.Contains("Subject: PeldaVex App Feedback", text);
                    Assert.Contains("Useful rating (1-5): </b>4", text);
                    Assert.Contains("Ease of use rating (1-5): </b>5", text);
                    Assert.Contains("user@example.com", text);
                    Assert.Contains("Reads fine", text);
                    Assert.DoesNotContain(popup, PopupNavigation.Instance.PopupStack);
                    Assert.True(RateAppViewModel.GetDontShowAgain());
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PELDAVEX_SMTP_HOST", null);
                    Environment.SetEnvironmentVariable("PELDAVEX_SMTP_PORT", null);
                }
            }
        }
    }
}
