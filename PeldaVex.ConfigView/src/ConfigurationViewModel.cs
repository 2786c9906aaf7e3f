/*
 * This view model shows one `RegisterViewModel` per register tab of a meter, and it has two modes.
 * The activity constructor replays the last logged values read-only and never connects. The live
 * constructor wires the shared `ConfigurationCommunication` into the meter and every tab. On first
 * activation, `Initialize` runs on a background task: it reads the serial number, CRC and software
 * revision, starts the activity log, and reads all registers. `ReadData` and `WriteData` run their
 * batches off the UI thread. They set `IsReading`, `Progress`, `CanReadData` and `CanWriteData`
 * while they work and keep `StayOpen` set until they finish. A fully successful batch is saved to
 * the log as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Caliburn.Micro;
using PeldaVex.Common;
using PeldaVex.Common.ViewModels;
using PeldaVex.Interfaces;
using PeldaVex.Modules;
using Metertool.Localization;

namespace PeldaVex.ConfigView
{
    /// <summary>
    /// `AllActive` keeps every register view model active at the same time, so all tabs are live
    /// together.
    /// </summary>
    public class ConfigurationViewModel : Conductor<RegisterViewModel>.Collection.AllActive
    {
        /// <summary>
        /// Stays null in the activity constructor. The live constructor sets it before
        /// `PopulateItems`, which hands it to every tab.
        /// </summary>
        private ConfigurationCommunication _configurationCommunication;
        private IConfigViewMeter _meter;
        private ActivityLog _activityLog;
        private IDialogService _dialogService;
        private ITrackEvents _eventService;
        private MeterViewModel _connectedMeter;
        /// <summary>
        /// Starts true. The activity constructor sets it false.
        /// </summary>
        private bool _isEnabled = true;
        private string _serialNo;
        /// <summary>
        /// Guards `OnActivateAsync` so `Initialize` starts at most once. The activity constructor
        /// presets it so no connection is attempted.
        /// </summary>
        private bool _isActivated;
        private bool _canReadData;
        private bool _canWriteData;
        private uint _progress;
        private uint _progressMax;
        private bool _isReading;


        /// <summary>
        /// Takes the first registered meter whose `SupportedMeterTypes` contains the activity's
        /// meter type; `First` throws `InvalidOperationException` if none matches. Communication,
        /// dialog, event and log fields stay unset.
        /// </summary>
        public ConfigurationViewModel(Activity activity, ActivityLog activityLog, IContainer container)
        {
            var configurationLogEntries = activityLog.LoadConfigurationLogEntries(activity);
            var meterList = container.GetAll<IConfigViewMeter>().Where(x => x.SupportedMeterTypes.Contains(activity.MeterType));
            _meter = meterList.First();
            CanWriteData = false;
            IsEnabled = false;
            ConnectedMeter = new MeterViewModel(_meter.MeterName, _meter.MeterShortName, _meter.Icon, activity.MeterFirmware, activity.Crc);
            DisplayName = Resources.Configuration;
            SerialNo = activity.SerialNumber;

            // Tabs receive a null `ConfigurationCommunication` here, because this constructor
            // never assigns one.
            PopulateItems();

            // Only the most recent configuration entry is replayed. Without data, every item is
            // removed, so nothing is shown.
            var lastLogEntry = configurationLogEntries.LastOrDefault();
            if (lastLogEntry.Data == null)
            {
                Items.Clear();
            }
            else
            {
                // The keys are whatever each item's `SerializeValue` wrote, for example "348" for
                // the date and time. The state is reset after `DeserializeValue` because assigning
                // a value, as `DateAndTimeViewModel` does, marks the item `ValueChanged`.
                var dictionary = JsonSerializer.Deserialize<Dictionary<string, string>>(lastLogEntry.Data);
                foreach (var item in Items)
                {
                    item.DeserializeValue(dictionary);
                    item.IsEnabled = false;
                    item.RegisterState = RegisterState.NotInitialized;
                }
            }

            _isActivated = true;
        }

        /// <summary>
        /// Live mode: the meter gets the communication object so its setup-loop casts succeed.
        /// `_configurationCommunication` is assigned before `PopulateItems` so that each tab
        /// receives it.
        /// </summary>
        public ConfigurationViewModel(IConfigViewMeter meter, ConfigurationCommunication configurationCommunication, ActivityLog activityLog, IDialogService dialogService, ITrackEvents eventService)
        {
            _meter = meter;
            _meter.MeterCommunication=configurationCommunication;
            _activityLog = activityLog;
            _configurationCommunication = configurationCommunication;
            _dialogService = dialogService;
            _eventService = eventService;
            CanWriteData = false;
            DisplayName = Resources.Configuration;
            ConnectedMeter = new MeterViewModel(_meter.MeterName, _meter.MeterShortName, _meter.Icon);
            PopulateItems();
        }


        /// <summary>
        /// Sorting by a bool puts false before true, and the final `Reverse` flips the order. The
        /// result is DateAndTime, CustomerAndMeterNumber, RadioOnOff, RadioOnOffPause,
        /// RadioAndTransportMode, FlowSensorPosition, MeasuringUnit, PrimaryAddress, TargetDates,
        /// VerificationMode, ComboBox, QpAvgTime, TOffset, Reset, then all other tabs. `Reverse`
        /// also flips stable ties, so two tabs of the same kind appear in the opposite order to
        /// `Registers`.
        /// </summary>
        private void PopulateItems()
        {
            var tabs = _meter.Registers.Cast<RegisterTab>()
                .OrderBy(o => o is DateAndTimeTab)
                .ThenBy(o => o is CustomerAndMeterNumberTab)
                .ThenBy(o => o is RadioOnOffTab)
                .ThenBy(o => o is RadioOnOffPauseTab)
                .ThenBy(o => o is RadioAndTransportModeTab)
                .ThenBy(o => o is FlowSensorPositionTab)
                .ThenBy(o => o is MeasuringUnitTab)
                .ThenBy(o => o is PrimaryAddressTab)
                .ThenBy(o => o is TargetDatesTab)
                .ThenBy(o => o is VerificationModeTab)
                .ThenBy(o => o != null)
                .ThenBy(o => o is ComboBoxTab)
                .ThenBy(o => o is QpAvgTimeTab)
                .ThenBy(o => o is TOffsetTab)
                .ThenBy(o => o is ResetTab)
                .Reverse().ToList();

            foreach (var tab in tabs)
            {
                // Every tab shares this one communication object, which is null in the activity
                // constructor.
                tab.ConfigurationCommunication = _configurationCommunication;

                // Type checks run top to bottom. A tab that matches no branch gets no view model
                // and does not appear.
                if (tab is VerificationModeTab)
                {
                    Items.Add(new MeasuringUnitViewModel(tab) { Name = tab.Headline });
                }
                else if (tab is ResetTab || tab is RadioOnOffTab || tab is RadioOnOffPauseTab || tab is RadioAndTransportModeTab || tab is ComboBoxTab || tab is MeasuringUnitTab)
                {
                    Items.Add(new MeasuringUnitViewModel(tab) { Name = tab.Headline });
                }
                else if (tab is FlowSensorPositionTab)
                {
                    var fspTab = tab as FlowSensorPositionTab;
                    Items.Add(new FlowSensorPositionViewModel(fspTab) { Name = fspTab.Headline});
                }
                else if (tab is TargetDatesTab || tab is PrimaryAddressTab || tab is CustomerAndMeterNumberTab || tab is QpAvgTimeTab)
                {
                    Items.Add(new StandardTabViewModel(tab){Name = tab.Headline});
                }
                else if (tab is DateAndTimeTab)
                {
                    var dateAndTimeTab = tab as DateAndTimeTab;
                    Items.Add(new DateAndTimeViewModel(dateAndTimeTab) { Name = dateAndTimeTab.Headline});
                }
                else if (tab is TOffsetTab)
                {
                    var tOffsetTab = tab as TOffsetTab;
                    Items.Add(new TOffsetViewModel(tOffsetTab) { Name = tOffsetTab.Headline});
                }
                else if (tab is RegistersTab)
                {
                    Items.Add(new MeasuringUnitViewModel(tab){Name = tab.Headline});
                }
            }
        }

        public MeterViewModel ConnectedMeter
        {
            get
            {
                return _connectedMeter;
            }
            set
            {
                Set(ref _connectedMeter, value);
            }
        }

        public string SerialNo
        {
            get
            {
                return _serialNo;
            }

            set
            {
                Set(ref _serialNo, value);
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                Set(ref _isEnabled, value);
            }
        }

        /// <summary>
        /// The first activation increments the connect counter and starts `Initialize` on the
        /// thread pool without awaiting it, so activation returns at once.
        /// </summary>
        protected override Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            if (!_isActivated)
            {
                Preferences.ConfigConnectCounter++;
                Task.Run(Initialize);
                _isActivated = true;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Exceptions are swallowed, but `finally` always re-enables reading. The software revision
        /// is read only if the CRC read succeeded. The log starts even if both reads fail, using
        /// whatever values `ConnectedMeter` already holds.
        /// </summary>
        public async void Initialize()
        {
            try
            {
                // 63 is the same destination address the tabs use by default.
                _configurationCommunication.UpdateSerialNo(63);

                DisplayName = Resources.Configuration;
                SerialNo = _configurationCommunication.SerialNo;
                var result = true;
                string softwareVersion;
                string crc;

                (result, crc) = _meter.GetCrc();
                if (result)
                {
                    ConnectedMeter.CRC = crc;
                    (result, softwareVersion) = _meter.GetSoftwareRevision();
                    if (result)
                    {
                        ConnectedMeter.SoftwareVersion = softwareVersion;
                    }
                }

                _activityLog.StartLog(_meter.MeterName, _meter.Icon, _configurationCommunication.SerialNo, _meter.MeterType, ConnectedMeter.SoftwareVersion, ConnectedMeter.CRC);
                // Progress for a read counts one step per item.
                ProgressMax = (uint)Items.Count;
                Progress = 0;
                IsReading = true;

                await InternalReadData();
            }
            catch
            {
            }
            finally
            {
                CanReadData = true;
                IsReading = false;
            }
        }

        /// <summary>
        /// `?.` covers the activity constructor, which never sets `_activityLog`. Closing is never
        /// refused.
        /// </summary>
        public override Task<bool> CanCloseAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            _activityLog?.EndConfigurationLog();
            return Task.FromResult(true);
        }

        public bool CanReadData
        {
            get
            {
                return _canReadData;
            }
            set
            {
                Set(ref _canReadData, value);
            }
        }

        /// <summary>
        /// If the serial number check fails, the meter is treated as changed: writing is disabled
        /// until a new read succeeds, and no registers are read.
        /// </summary>
        public async void ReadData()
        {
            if (!_configurationCommunication.ValidateSerialNo(63))
            {
                await _dialogService.ShowMessage(Resources.Error, Resources.PleaseReconnectTheMeterBeforeReadingIt, Resources.OK);
                CanReadData = true;
                CanWriteData = false;
                return;
            }

            ProgressMax = (uint)Items.Count;
            Progress = 0;
            IsReading = true;
            await InternalReadData();
            IsReading = false;
            CanReadData = true;
        }

        /// <summary>
        /// The first pass clears every item and marks it Reading, so all show as pending. In the
        /// second pass, after the first failed `GetValue` no more reads are attempted, but
        /// `Progress` still advances and every later item is marked ReadFailed. For example, with 5
        /// items where the third fails: items 1–2 are ReadOk, items 3–5 are ReadFailed, and
        /// Progress ends at 5. Only a complete success enables writing and logs a "Read" activity.
        /// </summary>
        public async Task InternalReadData()
        {
            await Task.Run(() =>
            {
                try
                {
                    // `StayOpen` is held for the whole batch and cleared in `finally`, even after
                    // an exception.
                    _configurationCommunication.StayOpen = true;
                    CanReadData = false;
                    CanWriteData = false;

                    foreach (var registerViewModel in Items)
                    {
                        registerViewModel.Clear();
                        registerViewModel.RegisterState = RegisterState.Reading;
                    }

                    var result = true;
                    foreach (var registerViewModel in Items)
                    {
                        Progress++;
                        if (result)
                        {
                            result = registerViewModel.GetValue(out var errorMessage, out var stackTraceIfError);
                        }
                        if (result)
                        {
                            registerViewModel.RegisterState = RegisterState.ReadOk;
                        }
                        else
                        {
                            registerViewModel.RegisterState = RegisterState.ReadFailed;
                        }        

                    }
                    if (result)
                    {
                        CanWriteData = true;
                        CanReadData = true;
                        var dictionary = new Dictionary<string, string>();
                        foreach (var registerViewModel in Items)
                        {
                            registerViewModel.SerializeValue(dictionary);
                        }
                        var json = JsonSerializer.Serialize(dictionary);
                        _activityLog.SaveActivity("Configuration", "Read", DateTime.Now, json);
                    }
                    else
                    {
                        _dialogService.ShowMessage(Resources.Error, Resources.UnableToReadValues, Resources.OK);
                    }                    
                }
                catch (Exception e)
                {
                    _dialogService.ShowMessage(Resources.Error, Resources.ConnectionFailed, Resources.OK);
                    _eventService.TrackError(e, null);
                }
                finally
                {
                    _configurationCommunication.StayOpen = false;
                    // `Refresh` raises change notifications for all properties, so the view picks
                    // up states set from the worker thread.
                    Refresh();
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Fire-and-forget. Only items in `ValueChanged` are written: they become Programming and
        /// count toward `ProgressMax`, while all others drop to NotInitialized. The register
        /// requirements are collected first, so the password update, setup-loop entry and reset
        /// each happen once per batch rather than once per register.
        /// </summary>
        public void WriteData()
        {
            Task.Run(() =>
            {
                try
                {
                    CanWriteData = false;
                    CanReadData = false;
                    IsReading = true;
                    Progress = 0;
                    ProgressMax = 0;
                    _configurationCommunication.StayOpen = true;

                    var result = true;
                    var requiresSetupMode = false;
                    var requiresSetupModePossible = false;
                    var requiresReset = false;
                    var hasChanges = false;
                    foreach (RegisterViewModel registerViewModel in Items)
                    {
                        if (registerViewModel.RegisterState == RegisterState.ValueChanged)
                        {
                            ProgressMax++;
                            registerViewModel.RegisterState = RegisterState.Programming;
                            hasChanges = true;

                            switch (registerViewModel.Requirements)
                            {
                                case Requirements.RequiresSetupMode:
                                    requiresSetupMode = true;
                                    break;
                                case Requirements.RequiresSetupModeAndReset:
                                    requiresSetupMode = true;
                                    requiresReset = true;
                                    break;
                                case Requirements.RequiresReset:
                                    requiresReset = true;
                                    break;
                                case Requirements.RequiresSetupModePossible:
                                    requiresSetupModePossible = true;
                                    break;
                            }
                        }
                        else
                        {
                            registerViewModel.RegisterState = RegisterState.NotInitialized;
                        }
                    }
                    if (hasChanges)
                    {
                        // Runs once before any write, and only if at least one register changed.
                        _configurationCommunication.UpdatePassword(63, out var errorMessage, out var stackTraceIfError);
                    }
                    // Entering setup mode takes precedence. The "setup loop possible" check runs
                    // only when no changed register needs setup mode itself.
                    if (requiresSetupMode)
                    {
                        result = _meter.EnterSetupLoop(out var errorMessage, out var stackTraceIfError);
                    }
                    else if (requiresSetupModePossible)
                    {
                        result = _meter.IsSetupLoopPossible(out var errorMessage, out var stackTraceIfError);
                    }

                    // After the first failed `SetValue`, later registers are not attempted but are
                    // still marked ProgrammingFailed.
                    var writeSucceded = true;
                    foreach (var registerViewModel in Items)
                    {
                        if (registerViewModel.RegisterState == RegisterState.Programming)
                        {
                            // When the setup step failed, registers with any requirement become
                            // EnterSetupLoopFailed. Registers with `Requirements.None` are still
                            // written. For example, with A (None), B (RequiresSetupMode) and C
                            // (None): A and C are written, B fails, and the setup-loop dialog
                            // appears.
                            if (!result && registerViewModel.Requirements != Requirements.None)
                            {
                                registerViewModel.RegisterState = RegisterState.EnterSetupLoopFailed;
                            }
                            else if (registerViewModel.RegisterState == RegisterState.Programming)
                            {
                                if (writeSucceded)
                                {
                                    Progress++;
                                    writeSucceded = registerViewModel.SetValue(out var errorMessage, out var stackTraceIfError);
                                }
                                registerViewModel.RegisterState = writeSucceded ? RegisterState.ProgrammingOk : RegisterState.ProgrammingFailed;
                            }
                        }
                    }
                    // The reset follows the writes whether or not they succeeded.
                    if (requiresReset)
                    {
                        _configurationCommunication.Reset(63, out var errorMessage, out var stackTraceIfError);
                    }

                    // The "Write" activity is logged only when the setup step and every attempted
                    // write succeeded.
                    if (writeSucceded && result)
                    {
                        CanWriteData = true;

                        var dictionary = new Dictionary<string, string>();
                        foreach (RegisterViewModel registerViewModel in Items)
                        {
                            registerViewModel.SerializeValue(dictionary);
                        }
                        var json = JsonSerializer.Serialize(dictionary);
                        _activityLog.SaveActivity("Configuration", "Write", DateTime.Now, json);
                    }
                    if(!result)
                    {
                        _dialogService.ShowMessage(Resources.Error, Resources.ItIsNotPossibleToEnterTheSetupLoop, Resources.OK);
                    }                    
                }
                catch (Exception e)
                {
                    _dialogService.ShowMessage(Resources.Error, Resources.ConnectionFailed, Resources.OK);
                    _eventService.TrackError(e, null);
                }                
                finally
                {
                    showWriteStatus();
                    IsReading = false;
                    CanReadData = true;
                    _configurationCommunication.StayOpen = false;
                }
            });
        }

        /// <summary>
        /// Lists each ProgrammingFailed item on its own line and shows a dialog only if there is at
        /// least one. Items marked EnterSetupLoopFailed are not listed here.
        /// </summary>
        private void showWriteStatus()
        {
            var StringBuilder = new System.Text.StringBuilder();
            foreach (var registerViewModel in Items.Where(x => x.RegisterState == RegisterState.ProgrammingFailed).ToList())
            {
               StringBuilder.Append(registerViewModel.Name + ":    FAILED \n");
            }

            if (StringBuilder.Length != 0)
            {
                _dialogService.ShowMessage(Resources.WriteStatus, StringBuilder.ToString(), Resources.OK);
            }
        }

        /// <summary>
        /// By Caliburn.Micro convention, `CanWriteData` guards the `WriteData` action;
        /// `CanReadData` does the same for `ReadData`.
        /// </summary>
        public bool CanWriteData
        {
            get
            {
                return _canWriteData;
            }
            set
            {
                Set(ref _canWriteData, value);
            }
        }

        /// <summary>
        /// Advanced from background threads during reads and writes. Its upper bound is
        /// `ProgressMax`: the item count when reading, the changed-item count when writing.
        /// </summary>
        public uint Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                Set(ref _progress, value);
            }
        }

        public uint ProgressMax
        {
            get
            {
                return _progressMax;
            }
            set
            {
                Set(ref _progressMax, value);
            }
        }

        /// <summary>
        /// Set during both reads and writes, not only reads.
        /// </summary>
        public bool IsReading
        {
            get
            {
                return _isReading;
            }
            set
            {
                Set(ref _isReading, value);
            }
        }
    }
}
