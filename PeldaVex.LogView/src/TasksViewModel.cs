/*
 * Hosts one child tab per meter logger, either for a live meter or for a stored activity. The
 * stored-activity constructor builds finished tabs from saved log data at once and marks itself
 * ready, so no port is opened. The live constructor only keeps the meter description and services.
 * The first activation opens the port and starts InitializeLoggers in the background.
 * InitializeLoggers reads the software revision, CRC and serial number, handles a protected
 * logger, starts the activity log and adds a child view model for each logger. SelectAll,
 * SelectNone and Read act on the active child, and CanCloseAsync ends or deletes the activity log
 * before closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using PeldaVex.Common;
using PeldaVex.Interfaces;
using PeldaVex.LogView.Common;
using Preferences = PeldaVex.Common.Preferences;
using Metertool.Localization;

namespace PeldaVex.LogView
{
    public class TasksViewModel : Conductor<ContextualScreen>.Collection.OneActive
    {
        private readonly ILogViewMeter _tabSettings;
        private readonly ClsMain _loggerInteraction;
        /// <summary>
        /// These three flags start false for a live meter and true for a stored activity; the first
        /// two gate port setup and the one-time logger start.
        /// </summary>
        private bool _isActivated;
        private bool _isPortsReady;
        private bool _isLoaded;
        private IDialogService _dailogService;
        private IExtendedNavigationService _navigationService;
        private ITrackEvents _eventService;
        private ActivityLog _activityLog;
        private string _meterName;
        private string _serialNo;
        private MeterViewModel _connectedMeter;
        private bool _isBack;
        private ContextualScreen _selectedItem;
        /// <summary>
        /// Constructor for viewing a stored activity
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="activityLog"></param>
        /// <param name="navigationService"></param>
        public TasksViewModel(Activity activity, ActivityLog activityLog, IExtendedNavigationService navigationService)
        {
            _navigationService = navigationService;
            _isLoaded = true;
            _isActivated = true;
            _isPortsReady = true;
            DisplayName = activity.MeterName;
            // The short name is empty for a stored activity; firmware and CRC come from the saved
            // record.
            var meter = new MeterViewModel(activity.MeterName, "", activity.MeterIcon, activity.MeterFirmware, activity.Crc);

            // Each entry is a tuple: Item1 is the tab name, Item2 the logger type string, Item4
            // the saved DataSet.
            var loggerList = activityLog.LoadLogEntries(activity);
            ConnectedMeter = meter;
            foreach (var logger in loggerList)
            {
                var name = logger.Item1;
                var type = logger.Item2;
                var data = logger.Item4;
                var activityName = name;
                var depth = "";

                // The Register table's row count becomes the shown depth. If the table or data set
                // is missing, the empty catch leaves depth as an empty string.
                try
                {
                    depth = data.Tables["Register"].Rows.Count.ToString();
                }
                catch { }
                // Type strings other than these three add no tab.
                switch (type)
                {
                    case "StandardLogger":
                        // Only the standard logger tab receives the depth.
                        Items.Add(new StandardLoggerViewModel(activityName, data) { ActualLogDepth = depth });
                        break;
                    case "IntervalLogger":
                        Items.Add(new IntervalLoggerViewModel(activityName, data));
                        break;
                    case "HistogramLogger":
                        Items.Add(new HistogramLoggerViewModel(activityName, data));
                        break;
                }

            }
        }

        public string MeterName
        {
            get => _meterName;
            set => Set(ref _meterName, value);
        }

        public string SerialNo
        {
            get => _serialNo;
            set => Set(ref _serialNo, value);
        }

        public MeterViewModel ConnectedMeter
        {
            get => _connectedMeter;
            set => Set(ref _connectedMeter, value);
        }

        /// <summary>
        /// Live-meter constructor: it keeps the meter description and services, and no meter
        /// traffic happens until the first activation.
        /// </summary>
        public TasksViewModel(ILogViewMeter taskTab, ActivityLog activityLog, ClsMain loggerInteraction, IDialogService dailogService, IExtendedNavigationService navigationService, ITrackEvents eventService)
        {
            _tabSettings = taskTab;
            _loggerInteraction = loggerInteraction;
            MeterName = _tabSettings.MeterName;
            // The meter's data folder is set on the shared ClsMain before any port work.
            _loggerInteraction.DataDir = _tabSettings.DataDir;
            _dailogService = dailogService;
            _navigationService = navigationService;
            _activityLog = activityLog;
            _eventService = eventService;
            // Firmware and CRC start empty; InitializeLoggers fills them once the meter answers.
            ConnectedMeter = new MeterViewModel(_tabSettings.MeterName, _tabSettings.MeterShortName, _tabSettings.Icon, "", "");
            DisplayName =Metertool.Localization.Resources.LogView;
        }
        private void TasksViewModel_ActivationProcessed(object sender, ActivationProcessedEventArgs e)
        {

        }

        private void TasksViewModel_ViewAttached(object sender, ViewAttachedEventArgs e)
        {

        }

        /// <summary>
        /// For a live meter this is the first port attempt. A stored activity already has
        /// _isPortsReady true and skips it.
        /// </summary>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (!_isPortsReady)
            {
                _isPortsReady = _loggerInteraction.InitPort();
            }
            return base.OnInitializeAsync(cancellationToken);
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (!_isActivated)
            {
                // Port initialisation is retried here. If it still fails, the readout waits for
                // the next activation.
                if (!_isPortsReady)
                {
                    _isPortsReady = _loggerInteraction.InitPort();
                }
                if (!_isPortsReady)
                {
                    return base.OnActivateAsync(cancellationToken);
                }
                // Counts each connection that gets past port setup in the shared preferences.
                Preferences.LogViewConnectCounter++;
                // InitializeLoggers is started on the thread pool and not awaited, and its own
                // try/catch reports failures. _isActivated is set right after, so a later
                // activation does not start it a second time.
                Task.Run(() => InitializeLoggers());
                _isActivated = true;
            }
            return base.OnActivateAsync(cancellationToken);
        }
        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {

            return base.OnDeactivateAsync(close, cancellationToken);
        }
        /// <summary>
        /// Closing is never refused; every path returns true after the activity log has been
        /// settled.
        /// </summary>
        public override async Task<bool> CanCloseAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Some error happened in the constructor of View Model
            if (_activityLog == null)
            {
                // A stored-activity view also lands here, since that constructor never keeps the
                // ActivityLog.
                return true;
            }
            

            // If no log has been taken, the user may remove the current session
            if (_activityLog.IsLogEmpty())
            {
                // If the dialog returns false, the empty activity is deleted and EndLog is
                // skipped. Otherwise the empty log is ended like any other.
                if (!( await _dailogService.ShowMessage(Resources.CurrentMeterLogIsEmptyHeader,Resources.CurrentMeterLogIsEmpty,Resources.No,Resources.Yes)))
                {
                    _activityLog.DeleteCurrentActivity();
                    return true;
                }
            }
            _activityLog?.EndLog();


            return true;
            
        }
        /// <summary>
        /// Live session setup. The identification steps are chained through r, so each query runs
        /// only if every earlier one succeeded. Tabs are still added when one fails.
        /// </summary>
        public async void InitializeLoggers()
        {
            var info = "";
            string error = null;
            List<byte> content = null;

            // StayOpen keeps the connection open across the many calls below; the finally block
            // clears it on every exit path.
            _loggerInteraction.StayOpen = true;
            // The meter description gets the shared ClsMain before GetSoftwareRevision and GetCrc
            // query the meter.
            _tabSettings.MeterCommunication = _loggerInteraction;
            try
            {
                var r = true;
                string sw;
                (r, sw) = _tabSettings.GetSoftwareRevision();

                if (r) ConnectedMeter.SoftwareVersion = sw;

                if (r)
                {
                    string crc;
                    (r, crc) = _tabSettings.GetCrc();

                    if (r) ConnectedMeter.CRC = crc;
                }


                // Address 63 is used for the serial number and protected-logger checks; each tab
                // then uses its own DestinationAddress.
                byte destinationAddress = 63;
                if (r)
                {
                    r = _loggerInteraction.UpdateSerialNo(destinationAddress);
                    if (r) SerialNo = _loggerInteraction.SerialNo;
                }

                // One byte is read from the meter's protected logger address. A first byte of 0xA3
                // prompts the user, marks the logger protected and runs authorization; any other
                // byte marks it unprotected.
                if (r && _tabSettings.ProtectedLoggerAddress != 0)
                {
                    r = _loggerInteraction.ReadFlash(destinationAddress, _tabSettings.ProtectedLoggerAddress, 0x01, out content, out info, out error);
                    if (content.Count > 0 && content[0] == 0xA3)
                    {
                        await _dailogService.ShowMessage(Resources.ProtectedLogger, Resources.SelectGarlenorFile, Resources.OK);
                        _loggerInteraction.SetProtectedLogger(destinationAddress, true);
                        (r, info, _) = await _loggerInteraction.Authorize(destinationAddress);
                    }
                    else
                    {
                        _loggerInteraction.SetProtectedLogger(destinationAddress, false);
                    }
                    
                }

                // The activity log starts only if every step so far succeeded.
                if(r) _activityLog.StartLog(ConnectedMeter.Name, ConnectedMeter.Icon, _loggerInteraction.SerialNo, _tabSettings.MeterType, ConnectedMeter.SoftwareVersion, ConnectedMeter.CRC);
                foreach (var tab in _tabSettings.Loggers)
                {
                    // Each tab gets the shared ClsMain before any per-tab query below.
                    tab.InitializeCommunication(_loggerInteraction);
                    switch (tab.LoggerType)
                    {
                        case EnumLoggerType.Histogram:
                            Items.Add(new HistogramLoggerViewModel(tab, _loggerInteraction, _dailogService, _activityLog));

                            break;
                        case EnumLoggerType.StandardLogger:
                            ushort baseId = 0;
                            List<uint> availableRegisters = new List<uint>();
                            // The configuration query gives a base id and the registers the logger
                            // holds. A failed query or a base id of 0 leaves an empty register
                            // list and no dates. Otherwise the registers are sorted and the dates
                            // are read using the base id.
                            if (r) r = _loggerInteraction.GetLogConfiguration(tab.DestinationAddress, tab.LogId, tab.StandardRegisterIds, out baseId, out availableRegisters, out info, out error);
                            List<(string, object)> dates = new List<(string, object)>();
                            if (!r || baseId == 0)
                            {
                                availableRegisters = new List<uint>();
                            }
                            else
                            {
                                availableRegisters.Sort();
                                r = _loggerInteraction.GetStandardLoggerDates(tab.DestinationAddress, tab.LogId, baseId,
                                    tab.DateStringFormat, out dates, out info, out error);
                                
                            }
                            // With filtering on, only registers allowed by
                            // ClsFeatures.RegisterFeatures are kept.
                            if (tab.SpecialRegisters.UseRegisterFilter)
                            {
                                availableRegisters = ClsFeatures.GetAllowedRegisters(availableRegisters, ClsFeatures.RegisterFeatures);
                            }
                            var stdLogger = new StandardLoggerViewModel(tab, dates, availableRegisters, _loggerInteraction, _dailogService, _activityLog, _eventService);
                            Items.Add(stdLogger);
                            break;
                        case EnumLoggerType.FixedLogger:
                            List<(string, object)> dateDescriptions = new List<(string, object)>();
                            availableRegisters = new List<uint>();
                            // This date read replaces r whatever r was before. The register list
                            // is not read from the meter: it is the tab's own StandardRegisterIds,
                            // filtered, and stays empty when filtering is off.
                            r = _loggerInteraction.GetFixedLoggerDates(tab.DestinationAddress, tab.LogId,
                                tab.FixedDepth, tab.DateStringFormat, tab.UseOnlyDate, out dateDescriptions,out info, out error);
                            if (tab.SpecialRegisters.UseRegisterFilter)
                            {
                                availableRegisters = ClsFeatures.GetAllowedRegisters(tab.StandardRegisterIds, ClsFeatures.RegisterFeatures);
                            }
                            var fixedLogger = new StandardLoggerViewModel(tab, dateDescriptions,availableRegisters, _loggerInteraction, _dailogService, _activityLog, _eventService);
                            Items.Add(fixedLogger);
                            break;
                        case EnumLoggerType.KmpLogger:
                            // Kmp and hour loggers ask the tab itself for dates and registers, and
                            // r is not changed by these calls.
                            tab.GetLoggerDates(tab.FixedDepth, out var kmpLoggerDates, out availableRegisters, out info, out error);
                            if (tab.SpecialRegisters.UseRegisterFilter)
                            {
                                availableRegisters = ClsFeatures.GetAllowedRegisters(availableRegisters, ClsFeatures.RegisterFeatures);
                            }
                            var kmpLogger = new StandardLoggerViewModel(tab, kmpLoggerDates, availableRegisters, _loggerInteraction, _dailogService, _activityLog, _eventService);
                            Items.Add(kmpLogger);
                            break;
                        case EnumLoggerType.IntervalLogger:
                            // Interval loggers get no dates or registers at setup.
                            var intervalLogger = new IntervalLoggerViewModel(tab, _loggerInteraction, _dailogService, _activityLog, _eventService);
                            Items.Add(intervalLogger);
                            break;
                        case EnumLoggerType.HourLogger:
                            tab.GetLoggerDates(tab.FixedDepth, out var hourLoggerDates, out availableRegisters, out info, out error);

                            if (tab.SpecialRegisters.UseRegisterFilter)
                            {
                                availableRegisters = ClsFeatures.GetAllowedRegisters(availableRegisters, ClsFeatures.RegisterFeatures);
                            }

                            var hourLogger = new StandardLoggerViewModel(tab, hourLoggerDates, availableRegisters, _loggerInteraction, _dailogService, _activityLog, _eventService);
                            Items.Add(hourLogger);
                            break;
                        default:
                            // An unhandled logger type throws. The catch below reports it as a
                            // connection failure, and tabs added so far remain.
                            throw new ArgumentOutOfRangeException();
                    }
                }
                // r holds the result of whichever step last set it.
                if (!r)
                {
                    await _dailogService.ShowMessage(Resources.Error, Resources.LostTheConnectionToTheMeter, Resources.OK);
                }

                IsLoaded = true;
                // IsBack is set only after a completed setup; Read clears it when a read starts.
                IsBack = true;

            }
            catch (Exception e) 
            {
                // After any exception the setup stops. The error is tracked and shown as a
                // connection failure, and IsLoaded is still set but IsBack is not.
                _eventService.TrackError(e, null);
                await _dailogService.ShowMessage(Resources.Error, Resources.ConnectionFailed, Resources.OK);
                IsLoaded = true;
            }
            finally
            {
                _loggerInteraction.StayOpen = false;

            }
            
        }

        /// <summary>
        /// Used to refresh the data that is displayed on the screen
        /// </summary>
        /// <param name="view"></param>
        /// <param name="context"></param>
        protected override void OnViewAttached(object view, object context)
        {
            NotifyOfPropertyChange(() => DisplayName);

        }

        protected override Task ChangeActiveItemAsync(ContextualScreen newItem, bool closePrevious, CancellationToken cancellationToken)
        {
            return base.ChangeActiveItemAsync(newItem, closePrevious, cancellationToken);
        }
        /// <summary>
        /// Acts only when the active tab is a StandardLoggerViewModel with a register list. Fixed,
        /// Kmp and hour logger tabs are built as that type too, so they are covered.
        /// </summary>
        public void SelectAll()
        {
            var it = ActiveItem as StandardLoggerViewModel;
            if (it?.AvailableRegisters != null)
            {
                foreach (var r in it.AvailableRegisters)
                {
                    r.Selected = true;
                }
            }
        }
        public void SelectNone()
        {
            var it = ActiveItem as StandardLoggerViewModel;
            if (it?.AvailableRegisters != null)
            {
                foreach (var r in it.AvailableRegisters)
                {
                    r.Selected = false;
                }
            }
        }
        /// <summary>
        /// Dispatches on the active tab's type: interval tabs toggle reading, the others prepare a
        /// read. Any other tab type does nothing and leaves IsBack unchanged.
        /// </summary>
        public void Read()
        {
            switch (ActiveItem)
            {
                case StandardLoggerViewModel standardLoggerViewModel:
                    standardLoggerViewModel.PrepareRead();
                    IsBack = false;
                    break;
                case IntervalLoggerViewModel intervalLoggerViewModel:
                    intervalLoggerViewModel.ToggleReading();
                    IsBack = false;
                    break;
                case HistogramLoggerViewModel histogramLoggerViewModel:
                    histogramLoggerViewModel.PrepareRead();
                    IsBack = false;
                    break;
            }
        }

        public bool IsLoaded
        {
            get => _isLoaded;
            set => Set(ref _isLoaded, value);
        }

        public bool IsBack
        {
            get { return _isBack; }
            set { Set(ref _isBack, value); }
        }

        /// <summary>
        /// The getter always returns null. The setter logs the chosen tab's name and navigates to
        /// it with its Context. For a stored activity _eventService is null, so only navigation
        /// happens.
        /// </summary>
        public ContextualScreen SelectedItem
        {
            get => null;

            set
            {
                _eventService?.TrackEvent("ChangedLogger", new Dictionary<string, string>
                    {
                        {"Logger", value.DisplayName ?? ""}
                    });
                _navigationService.NavigateToViewModelAsync(value,value.Context,true);
                NotifyOfPropertyChange(() => SelectedItem);
            }
        }

    }
}
