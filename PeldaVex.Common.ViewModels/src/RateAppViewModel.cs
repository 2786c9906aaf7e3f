/*
 * Runs a rate-the-app popup: a feedback form whose Submit becomes enabled once any field leaves
 * its default, and static helpers that keep the prompt's schedule in Xamarin.Essentials
 * preferences. CheckForShowRating works in two phases. When GetShowRatingCount reaches 25 and no
 * prompt was recorded in the last seven days, it only sets a flag. The next call clears that flag,
 * pushes the popup and records that and when it was shown. DismissForm and SubmitForm close the
 * popup; submitting emails the HTML-encoded answers to the feedback address and suppresses further
 * prompts.
 */
using System.ComponentModel;
using Caliburn.Micro;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Services;
using System;
using Metertool.Localization;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;

namespace PeldaVex.Common.ViewModels
{
    public class RateAppViewModel : Caliburn.Micro.Screen, System.ComponentModel.INotifyPropertyChanged
    {
        private bool enableDontShowAgain;
        private bool dontshowAgain;
        private bool canSubmit;
        private string comment;
        private string email;
        private string usefulRating;
        private string easeOfUseRating;

        public RateAppViewModel()
        {
            DisplayName = "Rate PeldaVex";
            // CanSubmit is set to false last, after the setters have run AllowSubmit, so
            // the form always opens disabled.
            EnableDontShowAgain = false;
            CanSubmit = true;
            Comment = "";
            Email = "";
            UsefulRating = "0";
            EaseOfUseRating = "0";
            CanSubmit = false;

            // The opt-out is only enabled once the ShownBefore preference says the prompt has
            // appeared before.
            if (GetShownBefore())
            {
                EnableDontShowAgain = true;
            }

        }

        public bool EnableDontShowAgain
        {
            get => enableDontShowAgain;
            set { enableDontShowAgain = value; NotifyOfPropertyChange(() => EnableDontShowAgain); }
        }

        public bool DontshowAgain
        {
            get => dontshowAgain;
            set { dontshowAgain = value; NotifyOfPropertyChange(() => DontshowAgain); }
        }

        public bool CanSubmit
        {
            get => canSubmit;
            set { canSubmit = value; NotifyOfPropertyChange(() => CanSubmit); }
        }

        public string Comment
        {
            get => comment;
            set { comment = value; NotifyOfPropertyChange(() => Comment); AllowSubmit(); }
        }

        public string Email
        {
            get => email;
            set { email = value; NotifyOfPropertyChange(() => Email); AllowSubmit(); }
        }

        public string UsefulRating
        {
            get => usefulRating;
            set { usefulRating = value; NotifyOfPropertyChange(() => UsefulRating); AllowSubmit(); }
        }

        public string EaseOfUseRating
        {
            get => easeOfUseRating;
            set { easeOfUseRating = value; NotifyOfPropertyChange(() => EaseOfUseRating); AllowSubmit(); }
        }


        /// <summary>
        /// Writes one more than the current sum of the two connect counters under
        /// CountSinceLastShow; with counters 3 and 4 it stores 8.
        /// </summary>
        public static void IncrementShowRatingCount()
        {
            var newValue = GetShowRatingCount() + 1;
            Xamarin.Essentials.Preferences.Set("CountSinceLastShow", newValue);
        }

        public static int GetShowRatingCount()
        {
            // Preferences here is a different type from Xamarin.Essentials.Preferences, which this
            // class always writes out in full.
            return Preferences.ConfigConnectCounter + Preferences.LogViewConnectCounter;
        }

        public static void SetShowRatingCount(int count)
        {
            Xamarin.Essentials.Preferences.Set("CountSinceLastShow", count);
        }

        /// <summary>
        /// Stored under ShowRatingViewAgain; true suppresses the prompt, because CheckForShowRating
        /// proceeds only while this reads false.
        /// </summary>
        public static void SetDontShowAgain(bool showAgain)
        {
            Xamarin.Essentials.Preferences.Set("ShowRatingViewAgain", showAgain);
        }

        public static bool GetDontShowAgain()
        {
            return Xamarin.Essentials.Preferences.Get("ShowRatingViewAgain", false);
        }

        public static bool GetShownBefore()
        {
            return Xamarin.Essentials.Preferences.Get("ShownBefore", false);
        }

        public static void SetShownBefore(bool shownBefore)
        {
            Xamarin.Essentials.Preferences.Set("ShownBefore", shownBefore);
        }

        public static void SetShowOnNextStartUp(bool showOnStartUp)
        {
            Xamarin.Essentials.Preferences.Set("ShowOnStartUp", showOnStartUp);
        }

        public static bool GetShowOnNextStartUp()
        {
            return Xamarin.Essentials.Preferences.Get("ShowOnStartUp", false);
        }

        public static bool GetShowInTheLastWeek()
        {
            // A missing ShownDate yields DateTime.MinValue, so the day gap is huge and the result
            // is false. A prompt shown 7 days ago still counts as within the week and one shown 8
            // days ago does not; a future date gives a negative gap and also counts.
            var shownDate = Xamarin.Essentials.Preferences.Get("ShownDate", new DateTime());
            var today = DateTime.Now;

            if ((today.Date - shownDate.Date).Days <= 7)
            {
                return true;
            }
            return false;
        }

        public static void SetShowInLastWeek(DateTime dateTime)
        {
            Xamarin.Essentials.Preferences.Set("ShownDate", dateTime);
        }



        public static void CheckForShowRating()
        {
            if (GetDontShowAgain() == false)
            {
                // Second phase: the flag is cleared before the popup is pushed, so the prompt
                // appears only once per scheduling.
                if (GetShowOnNextStartUp() == true)
                {
                    SetShowOnNextStartUp(false);
                    PopupNavigation.Instance.PushAsync(new View.RateAppView(), true);
                    SetShownBefore(true);
                    SetShowInLastWeek(DateTime.Now);
                }
                else
                {
                    // If the threshold is reached but a prompt was shown within the week, nothing
                    // changes, and the next call checks again.
                    if (GetShowRatingCount() >= 25)
                    {
                        if (!GetShowInTheLastWeek())
                        {
                            // This only schedules the prompt; the popup appears on the following
                            // call.
                            SetShowOnNextStartUp(true);
                            SetShowRatingCount(0);
                        }
                    }
                    else
                    {
                        IncrementShowRatingCount();
                    }
                }
            }
        }

        /// <summary>
        /// Returns each of the five preference keys this class writes to its default, so scheduling
        /// starts over.
        /// </summary>
        public static void ResetDefaultValuesOfRatingView()
        {

            SetDontShowAgain(false);
            SetShowRatingCount(0);
            SetShownBefore(false);
            SetShowOnNextStartUp(false);
            SetShowInLastWeek(new DateTime());
        }

        public void DismissForm()
        {
            SetShownBefore(true);
            // Only a checked box is persisted, so leaving it unchecked never clears an earlier
            // opt-out.
            if (DontshowAgain == true)
            {
                SetDontShowAgain(DontshowAgain);
            }

            PopupNavigation.Instance.PopAsync(true);
        }

        public void AllowSubmit()
        {
            // Once enabled, Submit stays enabled even if fields are cleared. While CanSubmit is
            // false, each field compared must be non-null because Equals is called on it. The
            // constructor sets CanSubmit to true before assigning the fields, so the still-null
            // ones are never read.
            if (!CanSubmit)
            {
                // Any rating other than "0" or any non-empty text counts; the || stops at the
                // first match.
                if (!UsefulRating.Equals("0") || !EaseOfUseRating.Equals("0") || !Email.Equals("") || !Comment.Equals(""))
                {
                    CanSubmit = true;
                }
            }
        }

        /// <summary>
        /// Builds and sends the mail synchronously. A non-numeric PELDAVEX_SMTP_PORT makes
        /// int.Parse throw before the message is built, and a failed Send throws too. In either
        /// case the opt-out isn't stored and the popup stays open.
        /// </summary>
        public void SubmitForm()
        {
           
            // The settings PELDAVEX_SMTP_HOST and PELDAVEX_SMTP_PORT point the mail at another relay.
            SmtpClient client = new SmtpClient(Environment.GetEnvironmentVariable("PELDAVEX_SMTP_HOST") ?? "smtp.mailrelay.example", int.Parse(Environment.GetEnvironmentVariable("PELDAVEX_SMTP_PORT") ?? "25"));
            client.EnableSsl = false;

            List<string> receivers = new List<string>();
            // The feedback address is both the sender and the only recipient.
            receivers.Add(Resources.FeedbackMail);
      
            MailMessage msg = new MailMessage();
            MailAddress sender = new MailAddress(Resources.FeedbackMail, "PeldaVex App Feedback");
            msg.From = sender;

            foreach (string receiver in receivers)
            {
                msg.To.Add(receiver);
            }
            
            msg.Subject = "PeldaVex App Feedback";
            // User-entered text is HTML-encoded because the body is sent as HTML.
            msg.Body = "<p><b>Feedback</b><p><p>A user have left a feedback in the app.</p>"
                + "<p><b>Email (Optional): </b>" + WebUtility.HtmlEncode(Email) + "</p>"
                + "<p><b>Useful rating (1-5): </b>" + WebUtility.HtmlEncode(UsefulRating) + "</p>"
                + "<p><b>Ease of use rating (1-5): </b>" + WebUtility.HtmlEncode(EaseOfUseRating) + "</p>"
                + "<p><b>Comments:</b></p>" + WebUtility.HtmlEncode(Comment) + "</br>";
            msg.IsBodyHtml = true;
            

            client.Send(msg);

            // A successful submission suppresses all future prompts.
            SetDontShowAgain(true);

            PopupNavigation.Instance.PopAsync(true);


        }

    }
}
