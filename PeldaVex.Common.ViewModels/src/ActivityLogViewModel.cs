/*
 * Shows the stored activities as day groups, newest first, and lets the user filter them by serial
 * number, open, share or delete an entry, or start reading a new meter. Construction configures
 * the log with the given settings and subscribes to string messages, which switch the log to a new
 * path and reload. Activation, deletion and every search-string assignment rebuild Items from
 * scratch by sorting on ActivityDate descending, grouping by calendar day and adding one entry
 * view model per activity. The generic types choose which device kind a new read looks for and
 * which screen the container resolves to show an activity.
 */
#region

using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Humanizer;
using PeldaVex.Interfaces;
using PeldaVex.Modules;
using Microsoft.AppCenter.Analytics;
using Metertool.Localization;

using System.Collections.Generic;

#endregion

namespace PeldaVex.Common.ViewModels
{

    /// <summary>
    /// T is the device kind passed on to the connect view model, TViewModel is the screen resolved
    /// both for viewing a stored activity and after a successful connect, and TSettings configures
    /// the log and is named in analytics events.
    /// </summary>
    public class ActivityLogViewModel<T, TViewModel, TSettings> : Conductor<ActivityLogGroupViewModel>.Collection.OneActive,
        IHandle<string> where T : IDevice
        where TViewModel : Screen
        where TSettings : IActivityLogSettings
    {
        private readonly IExtendedNavigationService _navigationService;
        private readonly IContainer _container;
        private readonly ActivityLog _activityLog;
        private readonly IShareFiles _fileShare;
        private readonly IDialogService _dialogService;
        private readonly IEventAggregator _eventAggregator;
        private readonly ITrackEvents _eventService;

        private string _displayIcon;
        private string _connectIcon;
        private string _meterSearchString;
        private string _searchIcon;
        private bool _isSearchEnabled;
        private List<Activity> _activitiesBackup;

        public string DisplayIcon
        {
            get => _displayIcon;
            set => Set(ref _displayIcon, value);
        }

        public string ConnectIcon
        {
            get => _connectIcon;
            set => Set(ref _connectIcon, value);
        }

        /// <summary>
        /// The setter rebuilds the list on every assignment, even when the value is unchanged,
        /// because the result of Set is not checked.
        /// </summary>
        public string MeterSearchString
        {
            get => _meterSearchString;
            set
            {
                Set(ref _meterSearchString, value);
                OnSearchStringChanged();
            }
        }

        public string SearchIcon
        {
            get => _searchIcon;
            set => Set(ref _searchIcon, value);
        }

        public bool IsSearchEnabled
        {
            get => _isSearchEnabled;
            set => Set(ref _isSearchEnabled, value);
        }

        public ActivityLogViewModel(IExtendedNavigationService navigationService, 
            IContainer container,
            ActivityLog activityLog,
            IShareFiles fileShare, IDialogService dialogService,
            TSettings activityLogSettings, IEventAggregator eventAggregator, ITrackEvents eventService)
        {
            _navigationService = navigationService;
            _container = container;
            _activityLog = activityLog;
            // The log is set up here before any reload reads from it, so OnActivateAsync and
            // OnSearchStringChanged rely on this call having run.
            _activityLog.SetupLog(activityLogSettings);
            _fileShare = fileShare;
            _dialogService = dialogService;
            _eventAggregator = eventAggregator;
            _eventService = eventService;
            // Messages arrive on the publishing thread; HandleAsync moves its reload to the main
            // thread itself.
            _eventAggregator.SubscribeOnPublishedThread(this);
            // Sharing is allowed only when the settings object's runtime type is exactly LogView;
            // a subclass of LogView does not match this comparison.
            CanSend = typeof(LogView) == activityLogSettings.GetType();
            CanConnect = true;
        }

        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            MeterSearchString = string.Empty;
            return base.OnDeactivateAsync(close, cancellationToken);
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // GroupBy keeps the descending order both across groups and within each group, so two
            // readouts on one day and one on the day before give two groups, the later day first
            // and its later readout on top.
            var grouped = _activityLog.GetActivities()
                .OrderByDescending(x => x.ActivityDate).GroupBy(x => x.ActivityDate.Date);
            // Clearing first keeps repeated activations, such as the reload after a delete, from
            // stacking duplicate groups.
            Items.Clear();
            foreach(var group in grouped)
            {
                // The group's date is the full timestamp of its newest activity, not midnight of
                // that day; GroupName humanizes it relative to now.
                var groupVm = new ActivityLogGroupViewModel(group.First().ActivityDate, _eventService);
                Items.Add(groupVm);
                foreach(var entry in group)
                {
                    groupVm.Add(new ActivityLogEntryViewModel(entry)
                    {
                        SerialNumber = entry.SerialNumber,
                        MeterFamily = entry.MeterName,
                        Icon = entry.MeterIcon,
                        LogDate = entry.ActivityDate
                    });
                }
            }
            return base.OnActivateAsync(cancellationToken);
        }

        public void OnSearchStringChanged()
        {
            // A null string shows every activity, and an empty string does too because Contains
            // with an empty string is true; the match is case-sensitive and may sit anywhere in
            // the serial number.
            var activitiesQuery = MeterSearchString != null
                ? _activityLog.GetActivities().Where(x => x.SerialNumber.Contains(MeterSearchString))
                : _activityLog.GetActivities();

            var grouped = activitiesQuery.OrderByDescending(x => x.ActivityDate).GroupBy(x => x.ActivityDate.Date);
            Items.Clear();
            foreach (var group in grouped)
            {
                var groupVm = new ActivityLogGroupViewModel(group.First().ActivityDate, _eventService);
                Items.Add(groupVm);
                foreach (var entry in group)
                {
                    groupVm.Add(new ActivityLogEntryViewModel(entry)
                    {
                        SerialNumber = entry.SerialNumber,
                        MeterFamily = entry.MeterName,
                        Icon = entry.MeterIcon,
                        LogDate = entry.ActivityDate
                    });
                }
            }

        }

        /// <summary>
        /// Sharing builds its page directly with the entry and the share and dialog services
        /// instead of resolving it through the container.
        /// </summary>
        public async void Send(ActivityLogEntryViewModel logEntry)
        {
            await _navigationService.NavigateToViewModelAsync(new ShareFileViewModel(logEntry, _navigationService, _fileShare, _dialogService));
        }

        public void ShowActivity(ActivityLogEntryViewModel logEntry)
        {
            try
            {
                // The screen is resolved under the "ActivityLog" key with the entry's activity and
                // this log as arguments; errors thrown here or in the tracking call are reported
                // to the event service rather than shown to the user.
                var viewModel = _container.Get<TViewModel>("ActivityLog", logEntry.Activity, _activityLog);
                Analytics.TrackEvent("ShowActivity", 
                    new Dictionary<string, string> {{"Meter", logEntry.Activity.MeterName ?? ""},
                        {"LogType", typeof(TSettings).Name ?? ""}});
                _navigationService.NavigateToViewModelAsync(viewModel);
            }
            catch (System.Exception ex)
            {
                _eventService.TrackError(ex, null);
            }
        }

        public void EnableSearchBar(object entry)
        {
            // Each call flips the search bar's visibility; the argument is not used.
            IsSearchEnabled = !IsSearchEnabled;
        }

        public async void ReadNewMeter()
        {
            try
            {
                // Disabling connect first means a second tap cannot start another read while this
                // one runs; the finally block enables it again whether the read succeeds or
                // throws.
                CanConnect = false;
                // The whole connect sequence, including the serial port probe, runs on a worker
                // thread; the connect view model then moves page navigation back to the main
                // thread.
                await System.Threading.Tasks.Task.Run(async () =>
                {
                    Analytics.TrackEvent("ReadNewMeter", 
                        new Dictionary<string, string> {{"LogType", typeof(TSettings).Name ?? ""}});
                    await _container.Get<ConnectToMeterViewModel<T, TViewModel>>().Connect(_activityLog);
                });
            }
            catch (System.Exception ex)
            {
                _eventService.TrackError(ex, null);
            }
            finally
            {
                CanConnect = true;
            }
        }

        private bool _canConnect;

        public bool CanConnect
        {
            get => _canConnect;
            set => Set(ref _canConnect, value);
        }

        private bool _canSend;

        public bool CanSend
        {
            get => _canSend;
            set => Set(ref _canSend, value);
        }

        public async void Delete(ActivityLogEntryViewModel logEntry)
        {
            if(await _dialogService.ShowMessage(Resources.AreYouSure,
                    Resources.DeleteCannotBeUndone, Resources.No, Resources.Yes))
            {
                // The stored activity carries the readout paths, so its files go with the summary.
                _activityLog.Delete(logEntry.Activity);
                // Reloading through activation rebuilds the list without the search filter, even
                // if a search string is still set.
                await OnActivateAsync(System.Threading.CancellationToken.None);
            }
        }

        /// <summary>
        /// The string message is treated as a new log path; the list is reloaded from it on the
        /// main thread, as the other reloads are, without awaiting the reload.
        /// </summary>
        public System.Threading.Tasks.Task HandleAsync(string message, System.Threading.CancellationToken cancellationToken)
        {
            _activityLog.ChangePath(message);
            Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(() => OnActivateAsync(cancellationToken));
            return System.Threading.Tasks.Task.FromResult(true);
        }
    }

    /// <summary>
    /// Holds the rows for one calendar day and supplies a human-readable heading for that day.
    /// </summary>
    public class ActivityLogGroupViewModel : BindableCollection<PropertyChangedBase>
    {
        private readonly ITrackEvents _eventService;

        public System.DateTime LogDate { get; set; }
        public string GroupName
        {
            get
            {
                try
                {
                    // Worked out afresh on each read, against the current time and the current UI
                    // culture, so the same group's heading changes as days pass.
                    return LogDate.Humanize(false, System.DateTime.Now, System.Globalization.CultureInfo.CurrentCulture);
                }
                catch (System.Exception ex)
                {
                    // If Humanizer fails for the current culture, the culture's names are logged
                    // with the error and the group heading is left blank instead of the exception
                    // reaching the binding.
                    _eventService.TrackError(ex, new Dictionary<string, string>
                    {
                        {"Culture", System.Globalization.CultureInfo.CurrentCulture.EnglishName},
                        {"CultureCode", System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName},
                        {"IetfLanguageTag", System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag }
                    });
                    return "";
                }
            }
        }

        public ActivityLogGroupViewModel(System.DateTime logDate, ITrackEvents eventService)
        {
            LogDate = logDate;
            _eventService = eventService;
        }

        public void Delete(ActivityLogEntryViewModel logEntry)
        {
        }
    }
}
