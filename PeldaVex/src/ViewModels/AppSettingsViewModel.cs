/*
 * Holds the state of a settings page: a fixed language list with a selected entry, and a
 * usage-statistics switch tied to the AppCenter SDK. The switch is read from the SDK each time the
 * view is attached and written back only when the bound property really changes. A separate action
 * pushes the subscriptions page.
 */
using System.Collections.Generic;
using Xamarin.Essentials;
using Caliburn.Micro;
using Metertool.Localization;
using Keystone.Utilities.Log;
using Keystone.Ports;

using PeldaVex.Common;
using System.Timers;
using PeldaVex.ConfigView;
using PeldaVex.LogView;
using PeldaVex.LogView.Common;
using Microsoft.AppCenter;

namespace PeldaVex.ViewModels
{
    public class AppSettingsViewModel : Screen
    {
        private IExtendedNavigationService _navigationservice;
        private string _selectedLanguage;
        private bool _allowUsageStatistics;

        public string Icon { get; } = "PeldaVex.Icons.UI.ic_settings_24px.svg";

        public AppSettingsViewModel(IExtendedNavigationService navigationservice)
        {
            _navigationservice = navigationservice;
            DisplayName = Resources.AppSettings;
            // Each language name is written in its own language; nothing in this class acts on
            // SelectedLanguage beyond storing it and raising change notifications.
            Languages = new List<string> { "Česky", "Dansk", "Deutsch", "English", "Español", "Français", "Polski", "Русский", "Svenska" };
        }

        protected override void OnViewAttached(object view, object context)
        {
            // Result waits for the SDK to report its state. The field is written directly rather
            // than through the setter, so the value read back is not sent to the SDK again; that
            // is why the notifications are raised by hand.
            _allowUsageStatistics = AppCenter.IsEnabledAsync().Result;
            NotifyOfPropertyChange(() => DisplayName);
            NotifyOfPropertyChange(() => AllowUsageStatistics);
        }

        protected override void OnViewReady(object view)
        {
            base.OnViewReady(view);
        }

        public List<string> Languages { get; }

        public string SelectedLanguage
        {
            get
            {
                return _selectedLanguage;
            }
            set
            {
                Set(ref _selectedLanguage, value);
            }
        }

        public bool AllowUsageStatistics
        {
            get { return _allowUsageStatistics; }
            set
            {
                // Set returns true only when the value differs, so a binding that writes back the
                // same value does not call the SDK.
                if (Set(ref _allowUsageStatistics, value))
                {
                    AppCenter.SetEnabledAsync(value);
                }

            }
        }

        public void GotoSubscriptions()
        {
            // The subscriptions page is resolved from the IoC container at call time rather than
            // injected.
            _navigationservice.NavigateToViewModelAsync(IoC.Get<SubscriptionsViewModel>(), true);
        }
    }
}
