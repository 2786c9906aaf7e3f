/*
 * Reads a meter's registers on a repeating timer into a DataSet and shows them as a grid and a
 * chart, or replays a saved DataSet in the same view. The first constructor serves live reading:
 * OnInitializeAsync then fills the register checklist, restores the saved selection, creates the
 * single RegisterInUse row and opens the port. ToggleReading starts a run by checking input,
 * building grid columns and chart series in SetupSelectedRegisters, reading the serial or customer
 * number and starting a timer whose ticks call MakeLogEvent. Each tick appends one row to the
 * "Register" table and one grid row, reads the selected registers in batches of eight through
 * ReadData, and writes each value into the row, the grid and the chart. A run ends when
 * ToggleReading is called again, after the requested number of ticks, or on the first failed
 * batch; the DataSet is then saved to the activity log. The second constructor builds the same
 * grid and chart from a stored DataSet and never talks to a meter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Keystone.Utilities.Registers;
using PeldaVex.Common;
using PeldaVex.Interfaces;
using PeldaVex.LogView.Common;
using Preferences = PeldaVex.LogView.Common.Preferences;
using Metertool.Localization;

namespace PeldaVex.LogView
{
    internal class IntervalLoggerViewModel : ContextualScreen
    {
        /// <summary>
        /// Source of the register ids, fixed depth, data set schema, destination address, settings
        /// id and special-register handling used throughout.
        /// </summary>
        private readonly ITaskTab _loggerSettings;
        /// <summary>
        /// Holds the value returned by the last serial or customer number read; ToggleReading
        /// starts the timer only when that value is true.
        /// </summary>
        private bool _connectionLost;
        /// <summary>
        /// The data set's "Register" table; MakeLogEvent appends one row to it per tick.
        /// </summary>
        private DataTable _registersTemp;
        private DataSet _loggerDataSet;
        private readonly int _numberOfRecordsInLogger;
        /// <summary>
        /// Register ids offered in the checklist, narrowed by the feature filter when the settings
        /// ask for it.
        /// </summary>
        private readonly List<uint> _registerIds;
        private ClsMain _loggerInteraction;
        private IDialogService _dialogService;
        private ActivityLog _activityLog;
        private ITrackEvents _eventService;
        /// <summary>
        /// When true, OnInitializeAsync skips building the checklist and opening the port; the
        /// replay constructor sets it up front.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Bound text for the interval in minutes; parsed into _readingInterval when a run starts
        /// and must lie in 1..1440.
        /// </summary>
        private string _interval = "1";
        /// <summary>
        /// Bound text for how many ticks a run takes; parsed into _numberOfReads and limited to
        /// 1..1440.
        /// </summary>
        private string _numberOfReadings = "1";
        private string _serialNumber;
        private bool _canRead;
        private bool _canLoad;
        private uint _progress;
        private uint _progressMax;
        private bool _isReading;
        private bool _isBack;
        /// <summary>
        /// Parsed reading count; a run stops once Progress reaches twice this value.
        /// </summary>
        private int _numberOfReads;
        /// <summary>
        /// Parsed interval in minutes, used as the timer period.
        /// </summary>
        private int _readingInterval;
        private bool _firstRead = true;
        /// <summary>
        /// Periodic timer for a running log; null whenever no run is active, which both stop paths
        /// rely on to tear it down only once.
        /// </summary>
        private System.Threading.Timer _intervalLoggerTimer;
        /// <summary>
        /// Grid rows: each ExpandoObject has Id, Date and one key per selected register name.
        /// </summary>
        private BindableCollection<ExpandoObject> _dynamicRegisters = new BindableCollection<ExpandoObject>();
        private BindableCollection<RegisterGraph> _graphRegisters = new BindableCollection<RegisterGraph>();
        private BindableCollection<RegisterGraph> _selectableY1Registers = new BindableCollection<RegisterGraph>();
        private BindableCollection<RegisterGraph> _selectableY2Registers = new BindableCollection<RegisterGraph>();
        private BindableCollection<RegisterGraph> _selectedRegisters = new BindableCollection<RegisterGraph>();
        private BindableCollection<RegisterInfo> _registerInfo = new BindableCollection<RegisterInfo>();
        private bool _barOrLineY1;
        private bool _barOrLineY2;
        /// <summary>
        /// Log depth shown in the view, starting at 1440.
        /// </summary>
        private string _actualLogDepth = "1440";

        /// <summary>
        /// Live-reading constructor; register list, checklist and RegisterInUse row are only set up
        /// later in OnInitializeAsync.
        /// </summary>
        public IntervalLoggerViewModel(ITaskTab loggerSettings, ClsMain loggerInteraction, IDialogService dialogService, ActivityLog activityLog, ITrackEvents eventService)
        {
            _loggerSettings = loggerSettings;
            _loggerInteraction = loggerInteraction;
            _dialogService = dialogService;
            _activityLog = activityLog;
            _eventService = eventService;

            // With the filter on, only ids allowed by the feature set are kept; otherwise all
            // standard ids are offered.
            if (loggerSettings.SpecialRegisters.UseRegisterFilter)
                _registerIds = ClsFeatures.GetAllowedRegisters(_loggerSettings.StandardRegisterIds, ClsFeatures.RegisterFeatures);
            else
                _registerIds = _loggerSettings.StandardRegisterIds;
            _numberOfRecordsInLogger = _loggerSettings.FixedDepth;
            // The data set comes from the logger settings, so its table and column names match the
            // registers that logger knows.
            _loggerDataSet = ClsDataSet.GetDataSet(_loggerSettings.LoggerSettings);
            _registersTemp = _loggerDataSet.Tables["Register"];
            // Adds the one RegisterUnit row; PlaceIntoRow writes each register's unit into row 0
            // and SetupSelectedRegisters reads it back, so this row must exist before any read.
            DataRow dataRow = _loggerDataSet.Tables["RegisterUnit"].NewRow();
            _loggerDataSet.Tables["RegisterUnit"].Rows.Add(dataRow);
            DisplayName = _loggerSettings.Description;
            Context = "Tabbed";
            AvailableRegisters = new BindableCollection<RegisterSelection>();
        }

        /// <summary>
        /// Replay constructor: rebuilds grid columns, chart series and grid rows from a saved
        /// DataSet using the RegisterInUse, RegisterUnit and Register tables.
        /// </summary>
        public IntervalLoggerViewModel(string name, DataSet data)
        {
            // Reading and loading are disabled and _isInitialized is set, so OnInitializeAsync
            // does no device work for a replayed log.
            CanRead = false;
            CanLoad = false;
            _isInitialized = true;
            IsBack = true;
            DisplayName = name;
            Context = "Tabbed";
            AvailableRegisters = new BindableCollection<RegisterSelection>();

            Data = data;
            ClsRegisterList registerList = new ClsRegisterList(true);

            GraphRegisters = new BindableCollection<RegisterGraph>();
            DynamicRegisters = new BindableCollection<ExpandoObject>();
            RegisterInfo = new BindableCollection<RegisterInfo>();
            // The Date column is always first in the grid's column list.
            RegisterInfo.Add(new RegisterInfo { RegisterName = "Date", RegisterTranslation = Metertool.Localization.Resources.Date });

            // Setup available registers
            foreach (DataColumn column in Data.Tables["RegisterInUse"].Columns)
            {
                // Row 0 of RegisterInUse holds one bool per register column; only columns marked
                // true are shown.
                if ((bool)Data.Tables["RegisterInUse"].Rows[0][column.ToString()])
                {
                    // First throws if a saved column name has no register with that name in the
                    // register list.
                    ClsRegister register = registerList.RegisterList().First(r => r.Name == column.ToString());

                    // The header is the register's translation plus the unit text for the unit
                    // byte saved in RegisterUnit row 0.
                    var RegisterInfo_loc = new RegisterInfo
                    {
                        RegisterTranslation = register.Translation + " " + clsUtils.UnitsToString((byte)Data.Tables["RegisterUnit"].Rows[0][column.ToString()]),
                        RegisterName = register.Name,
                        RegisterType = register.RegisterType
                    };

                    AvailableRegisters.Add(new RegisterSelection { Register = register, Selected = true });

                    // Only decimal registers get a chart series; their column values are cast
                    // straight to decimal, so a null cell in the saved data would throw.
                    if (register.RegisterType == ClsRegister.EnumRegisterType.IsDecimal)
                    {
                        RegisterGraph graph = new RegisterGraph(register)
                        {
                            Id = register.Translation + " " + clsUtils.UnitsToString((byte)Data.Tables["RegisterUnit"].Rows[0][column.ToString()]),
                            Name = register.Name,
                            Values = new BindableCollection<DataPoint>()
                        };

                        // One chart point per saved row, using that row's Date and this register's
                        // value.
                        for (int i = 0; i < Data.Tables["Register"].Rows.Count; i++)
                            graph.Values.Add(new DataPoint
                            {
                                Date = (DateTime)Data.Tables["Register"].Rows[i]["Date"],
                                Value = (decimal)Data.Tables["Register"].Rows[i][column.ToString()],
                            });

                        GraphRegisters.Add(graph);
                    }

                    RegisterInfo.Add(RegisterInfo_loc);
                }
            }

            // Setup actual register data
            foreach (DataRow dr in Data.Tables["Register"].Rows)
            {
                // Id and Date are set first so they come before the register keys; Date is then
                // replaced by the stored row's date.
                dynamic newRow = new ExpandoObject();
                newRow.Id = 0;
                newRow.Date = DateTime.MinValue;
                IDictionary<string, object> dr_loc = newRow as IDictionary<string, object>;
                if (dr_loc.ContainsKey("Date"))
                    dr_loc["Date"] = dr["Date"];
                else
                    dr_loc.Add("Date", dr["Date"]);
                // Each in-use register adds a key named after the register holding the raw saved
                // cell.
                foreach (DataColumn column in Data.Tables["RegisterInUse"].Columns)
                {
                    if ((bool)Data.Tables["RegisterInUse"].Rows[0][column.ToString()])
                    {
                        ClsRegister register = registerList.RegisterList().First(r => r.Name == column.ToString());
                        IDictionary<string, object> newRow_loc = newRow as IDictionary<string, object>;
                        if (newRow_loc.ContainsKey(register.Name))
                            newRow_loc[register.Name] = dr[column.ToString()];
                        else
                            newRow_loc.Add(register.Name, dr[column.ToString()]);
                    }
                }
                DynamicRegisters.Add(newRow);
            }

            // Y1 and Y2 each get their own new RegisterGraph objects built from the series, so
            // changing a series type on one axis does not touch the other list.
            SelectableY1Registers.AddRange(
                GraphRegisters.Select(r => new RegisterGraph(r))
            );
            SelectableY2Registers.AddRange(
                GraphRegisters.Select(r => new RegisterGraph(r))
            );
        }

        /// <summary>
        /// Runs once per screen; builds the checklist and the RegisterInUse row and opens the port,
        /// unless already marked initialized.
        /// </summary>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (_isInitialized)
                return base.OnInitializeAsync(cancellationToken);

            // Only registers whose id is in _registerIds are offered, in the order the logger
            // settings list them.
            IEnumerable<ClsRegister> registersList = _loggerSettings.LoggerSettings.RegisterList().Where(x => _registerIds.Contains(x.RegisterId));
            AvailableRegisters.AddRange(registersList.Select(r => new RegisterSelection { Register = r, Selected = false }));
            // The checkboxes start unchecked and then take the selection restored for this
            // settings id; the in-use row starts from that selection and is refreshed when a run starts.
            Preferences.RestoreSelectedSettings(AvailableRegisters, _loggerSettings.SettingsId);

            // Creates row 0 of RegisterInUse; indexing by register name needs a column for every
            // offered register or it throws.
            DataRow dataRow = _loggerDataSet.Tables["RegisterInUse"].NewRow();
            _loggerDataSet.Tables["RegisterInUse"].Rows.Add(dataRow);
            foreach (var register in AvailableRegisters)
                dataRow[register.Register.Name] = register.Selected;

            // Opens the port before the user can start a run.
            _loggerInteraction.InitPort();
            _isInitialized = true;
            return base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// While a run is active, asks whether to keep reading or stop; stopping calls
        /// ToggleReading and allows the close.
        /// </summary>
        public override async Task<bool> CanCloseAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (IsReading)
            {
                // A false answer keeps the tab open and the run going.
                if (!await _dialogService.ShowMessage(Metertool.Localization.Resources.CancelLogReadTitle, Metertool.Localization.Resources.StillReadingLog, Metertool.Localization.Resources.Cancel, Metertool.Localization.Resources.StopRead))
                {
                    return false;
                }
                else
                {
                    // ToggleReading is async void, so closing continues without waiting for the
                    // timer teardown it starts.
                    ToggleReading();
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        public BindableCollection<RegisterSelection> AvailableRegisters { get; set; }

        public BindableCollection<ExpandoObject> DynamicRegisters
        {
            get { return _dynamicRegisters; }
            set { Set(ref _dynamicRegisters, value); }
        }

        public BindableCollection<RegisterGraph> GraphRegisters
        {
            get { return _graphRegisters; }
            set { Set(ref _graphRegisters, value); }
        }

        public BindableCollection<RegisterGraph> SelectableY1Registers
        {
            get { return _selectableY1Registers; }
            set { Set(ref _selectableY1Registers, value); }
        }

        public BindableCollection<RegisterGraph> SelectableY2Registers
        {
            get { return _selectableY2Registers; }
            set { Set(ref _selectableY2Registers, value); }
        }

        public BindableCollection<RegisterGraph> SelectedRegisters
        {
            get { return _selectedRegisters; }
            set { Set(ref _selectedRegisters, value); }
        }

        public BindableCollection<RegisterInfo> RegisterInfo
        {
            get { return _registerInfo; }
            set { Set(ref _registerInfo, value); }
        }

        public string Interval
        {
            get { return _interval; }
            set { Set(ref _interval, value); }
        }

        public string NumberOfReadings
        {
            get { return _numberOfReadings; }
            set { Set(ref _numberOfReadings, value); }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            set { Set(ref _serialNumber, value); }
        }

        /// <summary>
        /// Bound enable flag for the Read action; only this class changes it.
        /// </summary>
        public bool CanRead
        {
            get { return _canRead; }
            private set { Set(ref _canRead, value); }
        }

        public bool CanLoad
        {
            get { return _canLoad; }
            private set { Set(ref _canLoad, value); }
        }

        /// <summary>
        /// Counts half-steps: MakeLogEvent adds one before and one after reading each tick.
        /// </summary>
        public UInt32 Progress
        {
            get { return _progress; }
            set { Set(ref _progress, value); }
        }

        public UInt32 ProgressMax
        {
            get { return _progressMax; }
            set { Set(ref _progressMax, value); }
        }

        public bool IsReading
        {
            get { return _isReading; }
            set { Set(ref _isReading, value); }
        }

        /// <summary>
        /// Exposes the working data set directly; assigning it raises no change notice.
        /// </summary>
        public DataSet Data
        {
            get { return _loggerDataSet; }
            private set { _loggerDataSet = value; }
        }

        /// <summary>
        /// Set true when a run starts and on replay, set false again when a start is refused.
        /// </summary>
        public bool IsBack
        {
            get { return _isBack; }
            set { Set(ref _isBack, value); }
        }

        public string ActualLogDepth
        {
            get { return _actualLogDepth; }
            set { Set(ref _actualLogDepth, value); }
        }

        /// <summary>
        /// Rebuilds chart series and grid columns for the current selection before a run, replacing
        /// GraphRegisters, RegisterInfo and DynamicRegisters.
        /// </summary>
        public void SetupSelectedRegisters()
        {
            BindableCollection<RegisterGraph> registers = new BindableCollection<RegisterGraph>();
            foreach (var register in AvailableRegisters)
            {
                // Only selected decimal registers get a chart series; the series header takes its
                // unit from RegisterUnit row 0.
                if (register.Selected && register.Register.RegisterType == ClsRegister.EnumRegisterType.IsDecimal)
                    registers.Add(new RegisterGraph(register.Register)
                    {
                        Id = register.Register.Translation + " " + clsUtils.UnitsToString((byte)_loggerDataSet.Tables["RegisterUnit"].Rows[0][register.Register.Name]),
                        Name = register.Register.Name,
                        Values = new BindableCollection<DataPoint>(),
                    });
            }

            GraphRegisters = registers;

            BindableCollection<ExpandoObject> dynamicRegistersLocal = new BindableCollection<ExpandoObject>();
            BindableCollection<RegisterInfo> registerLocal = new BindableCollection<RegisterInfo>();
            registerLocal.Add(new RegisterInfo { RegisterName = "Date", RegisterTranslation = Metertool.Localization.Resources.Date });
            // A zero-filled row with Id, Date and one key per selected register name.
            dynamic newRow = new ExpandoObject();
            newRow.Id = 0;
            newRow.Date = DateTime.MinValue;
            foreach (var register in AvailableRegisters)
            {
                if (register.Selected)
                {
                    IDictionary<string, object> newRow_loc = newRow as IDictionary<string, object>;
                    if (newRow_loc.ContainsKey(register.Register.Name))
                        newRow_loc[register.Register.Name] = 0;
                    else
                        newRow_loc.Add(register.Register.Name, 0);
                    // Every selected register, of any type, gets a grid column header with its
                    // translated name and unit text.
                    RegisterInfo RegisterInfo_loc = new RegisterInfo();
                    RegisterInfo_loc.RegisterName = register.Register.Name;
                    RegisterInfo_loc.RegisterTranslation = register.Register.Translation + " " + clsUtils.UnitsToString((byte)_loggerDataSet.Tables["RegisterUnit"].Rows[0][register.Register.Name]);
                    RegisterInfo_loc.RegisterType = register.Register.RegisterType;
                    registerLocal.Add(RegisterInfo_loc);
                }
            }
            // The row is added and then removed, so after the call DynamicRegisters is a new,
            // empty collection; the columns themselves come from RegisterInfo.
            dynamicRegistersLocal.Add(newRow);
            RegisterInfo = registerLocal;
            DynamicRegisters = dynamicRegistersLocal;
            DynamicRegisters.Remove(newRow);
        }

        /// <summary>
        /// Appends a zero-filled grid row for one tick; MakeLogEvent and UpdateDataGrid then write
        /// into DynamicRegisters.Last(), so this must run before the values are read.
        /// </summary>
        public void AddNewRow()
        {
            dynamic newRow = new ExpandoObject();
            newRow.Id = 0;
            newRow.Date = DateTime.MinValue;
            foreach (var register in AvailableRegisters)
            {
                if (register.Selected)
                {
                    IDictionary<string, object> newRow_loc = newRow as IDictionary<string, object>;
                    if (newRow_loc.ContainsKey(register.Register.Name))
                        newRow_loc[register.Register.Name] = 0;
                    else
                        newRow_loc.Add(register.Register.Name, 0);
                }
            }
            DynamicRegisters.Add(newRow);
        }

        /// <summary>
        /// Starts a run when none is active, otherwise stops it; both branches update the bound
        /// flags that enable the Read button and show progress.
        /// </summary>
        public async void ToggleReading()
        {
            if (_isReading)
            {
                // Stop path: re-enables reading, lets the meter link close, and puts the finished
                // series back into both axis pick lists.
                IsReading = false;
                CanRead = true;
                _loggerInteraction.StayOpen = false;
                SelectableY1Registers.AddRange(GraphRegisters.Select(r => new RegisterGraph(r)));
                SelectableY2Registers.AddRange(GraphRegisters.Select(r => new RegisterGraph(r)));
                // Dispose with a wait handle signals once any callback in progress has finished;
                // the wait runs on a pool thread so the caller is not blocked.
                if (_intervalLoggerTimer != null)
                {
                    ManualResetEvent callbacksDone = new ManualResetEvent(false);
                    bool disposed = _intervalLoggerTimer.Dispose(callbacksDone);
                    _intervalLoggerTimer = null;
                    if (disposed)
                        await Task.Run(() => callbacksDone.WaitOne());
                    callbacksDone.Dispose();
                }
                // Saves the collected data set under this tab's name.
                _activityLog.SaveActivity(DisplayName, "IntervalLogger", DateTime.Now, Data);
            }
            else
            {
                // The axis pick lists and chart selection are emptied for the run and refilled
                // when it stops.
                SelectableY1Registers.Clear();
                SelectableY2Registers.Clear();
                SelectedRegisters.Clear();
                Progress = 0;
                IsReading = true;
                CanRead = false;
                IsBack = true;
                _loggerInteraction.StayOpen = true;

                // Each refused start undoes the flags set just above and releases the meter link.
                if (!_loggerInteraction.ValidateSerialNo(_loggerSettings.DestinationAddress))
                {
                    await _dialogService.ShowMessage(Metertool.Localization.Resources.Message, Metertool.Localization.Resources.PleaseReconnectTheMeterBeforeReadingIt, Metertool.Localization.Resources.OK);
                    IsReading = false;
                    CanRead = true;
                    IsBack = false;
                    _loggerInteraction.StayOpen = false;
                    return;
                }

                if (!AvailableRegisters.Any(r => r.Selected))
                {
                    await _dialogService.ShowMessage(Metertool.Localization.Resources.SelectRegisters, Metertool.Localization.Resources.SelectOneOrMoreRegisters, Metertool.Localization.Resources.OK);
                    IsReading = false;
                    CanRead = true;
                    IsBack = false;
                    _loggerInteraction.StayOpen = false;
                    return;
                }

                // The selection is saved for this settings id and copied into RegisterInUse row 0,
                // which the saved data set keeps.
                Preferences.SaveSelectedSettings(AvailableRegisters, _loggerSettings.SettingsId);
                foreach (var register in AvailableRegisters)
                    _loggerDataSet.Tables["RegisterInUse"].Rows[0][register.Register.Name] = register.Selected;

                // Readings and interval must each parse to 1..1440. On bad input the method
                // undoes the reading state and returns.
                if (!int.TryParse(NumberOfReadings, out _numberOfReads)
                    || (_numberOfReads > 1440)
                    || (_numberOfReads < 1)
                    || !int.TryParse(Interval, out _readingInterval)
                    || (_readingInterval > 1440)
                    || (_readingInterval < 1))
                {
                    // Bad input ends the start with no message shown.
                    IsReading = false;
                    CanRead = true;
                    IsBack = false;
                    _loggerInteraction.StayOpen = false;
                    return;
                }

                // Two Progress steps per tick; for example 5 readings gives a maximum of 10.
                ProgressMax = (uint)(_numberOfReads * 2);
                // Columns and series are rebuilt before the timer starts, since the first tick
                // fires at once.
                SetupSelectedRegisters();

                if (_numberOfReads > 0)
                {
                    // The logger settings decide whether the serial or the customer number
                    // identifies the meter; a true result allows the run.
                    if (_loggerSettings.LoggerSettings.UseSerialNo() ? ReadSerialNo() : ReadCustomerNo())
                    {
                        if (_intervalLoggerTimer == null)
                        {
                            // Due time 0 makes the first reading immediate; the period is the
                            // interval in milliseconds, e.g. 15 minutes gives 900000.
                            _intervalLoggerTimer = new System.Threading.Timer(TimerLogger_Tick);
                            _intervalLoggerTimer.Change(0, 60 * 1000 * _readingInterval);
                        }
                        // track what registers were read
                        IEnumerable<string> arrRegistersSelected = AvailableRegisters.Where(x => x.Selected).Select(y => y.Register.RegisterId.ToString());
                        // number of events per telemetry event
                        int chunk = 1;
                        // Aggregate joins ids with ':' while the running string plus the next id
                        // stays under 125 times chunk characters, else inserts ';' and raises
                        // chunk; splitting on ';' gives the groups. With four-digit ids the first
                        // group holds 25 ids and the 26th starts the second. Aggregate needs a
                        // non-empty sequence, which the earlier selection check ensures.
                        var arrGroup = arrRegistersSelected.Aggregate((s1, s2) =>
                        {
                            if (s1.Length + s2.Length < (125 * chunk))
                            {
                                return s1 + ":" + s2;
                            }
                            chunk++;
                            return s1 + ";" + s2;
                        }).Split(';');
                        // One "Logger" entry plus "Registers0", "Registers1" and so on, one per
                        // group.
                        Dictionary<string, string> arguments = new Dictionary<string, string> { { "Logger", DisplayName ?? "" } };
                        for (int i = 0; i < arrGroup.Length; i++)
                        {
                            arguments.Add($"Registers{i}", arrGroup[i]);
                        }
                        _eventService?.TrackEvent("ReadingLogger", arguments);
                    }
                    else
                    {
                        // The identity read failed, so no timer is started and the run is undone.
                        IsReading = false;
                        CanRead = true;
                        _loggerInteraction.StayOpen = false;
                        await _dialogService.ShowMessage(Metertool.Localization.Resources.Message, Metertool.Localization.Resources.LostTheConnectionToTheMeter, Metertool.Localization.Resources.OK);
                    }
                }
            }
        }
        /// <summary>
        /// Reads the serial number and stores it in row 0 of the SerialNo table, adding that row if
        /// the table is empty; the value is stored whatever the read returns.
        /// </summary>
        private bool ReadSerialNo()
        {
            string serialNo;
            _connectionLost = _loggerInteraction.ReadSerialNo(_loggerSettings.DestinationAddress, out serialNo);
            if (_loggerDataSet.Tables["SerialNo"].Rows.Count == 0)
            {
                _loggerDataSet.Tables["SerialNo"].Rows.Add();
                _loggerDataSet.Tables["SerialNo"].Rows[0]["SerialNo"] = serialNo;
            }
            else
            {
                _loggerDataSet.Tables["SerialNo"].Rows[0]["SerialNo"] = serialNo;
            }
            return _connectionLost;
        }

        /// <summary>
        /// Same as ReadSerialNo but for the customer number and the CustomerNo table.
        /// </summary>
        private bool ReadCustomerNo()
        {
            string customerNo;
            _connectionLost = _loggerInteraction.ReadCustomerNo(_loggerSettings.DestinationAddress, out customerNo);
            if (_loggerDataSet.Tables["CustomerNo"].Rows.Count == 0)
            {
                _loggerDataSet.Tables["CustomerNo"].Rows.Add();
                _loggerDataSet.Tables["CustomerNo"].Rows[0]["CustomerNo"] = customerNo;
            }
            else
            {
                _loggerDataSet.Tables["CustomerNo"].Rows[0]["CustomerNo"] = customerNo;
            }
            return _connectionLost;
        }

        /// <summary>
        /// Timer callback; runs on a thread pool thread, not the UI thread.
        /// </summary>
        private void TimerLogger_Tick(Object sender)
        {
            MakeLogEvent();
        }

        /// <summary>
        /// One tick: adds a data row and a grid row, stamps the time, reads every selected register
        /// in batches of eight, and ends the run after the last tick or a failed batch.
        /// </summary>
        private void MakeLogEvent()
        {
            List<byte> destinationAddress = new List<byte>(8);
            List<UInt16> selectedRegisters = new List<UInt16>(8);
            List<string> selectedColumns = new List<string>(8);
            List<ClsRegister.EnumRegisterType> registerTypes = new List<ClsRegister.EnumRegisterType>(8);
            List<List<ushort>> selectedAdditionalRegisters = new List<List<ushort>>(8);
            List<int> selectedAdditionalRegisterRules = new List<int>(8);

            // The row joins the table before any read, so a tick that fails partway still leaves
            // its row with the values read so far.
            DataRow dr = _registersTemp.NewRow();
            _registersTemp.Rows.Add(dr);

            AddNewRow();

            DateTime now = DateTime.Now;
            // The table gets local time plus the local UTC offset, e.g. at UTC+2 a local 12:00 is
            // stored as 14:00, while the grid row gets UTC, 10:00.
            dr["Date"] = now.Add((now - now.ToUniversalTime()));
            ((IDictionary<String, Object>)DynamicRegisters.Last())["Date"] = now.ToUniversalTime();
            Progress++;

            bool bHadError = false;

            // The selection is copied once per tick so the loop works over a fixed list.
            List<RegisterSelection> selectedRegisterList = AvailableRegisters.Where(x => x.Selected).ToList();
            for (int counter = 0; counter < selectedRegisterList.Count; counter++)
            {
                if (!bHadError)
                {
                    destinationAddress.Add(selectedRegisterList[counter].Register.DestinationAddress);
                    // Only the id modulo 100000 goes to the meter, e.g. 100123 becomes 123.
                    selectedRegisters.Add((UInt16)(selectedRegisterList[counter].Register.RegisterId % 100000));
                    selectedColumns.Add(selectedRegisterList[counter].Register.Name);
                    registerTypes.Add(selectedRegisterList[counter].Register.RegisterType);
                    selectedAdditionalRegisters.Add(selectedRegisterList[counter].Register.AdditionalRegisterIds);
                    selectedAdditionalRegisterRules.Add(selectedRegisterList[counter].Register.AdditionalRegisterRule);
                    // A full batch of eight is read and all six lists are cleared; after a failed
                    // batch no later registers in this tick are read.
                    if (selectedRegisters.Count == 8)
                    {
                        bHadError = !ReadData(destinationAddress, selectedRegisters, selectedColumns, registerTypes, dr, selectedAdditionalRegisters, selectedAdditionalRegisterRules, out _, out _);
                        destinationAddress.Clear();
                        selectedRegisters.Clear();
                        selectedColumns.Clear();
                        registerTypes.Clear();
                        selectedAdditionalRegisters.Clear();
                        selectedAdditionalRegisterRules.Clear();
                    }
                }
            }
            // Reads the leftover partial batch, e.g. 19 registers are read as 8, 8 and then 3
            // here.
            if (!bHadError && (selectedRegisters.Count > 0))
            {
                bHadError = !ReadData(destinationAddress, selectedRegisters, selectedColumns, registerTypes, dr, selectedAdditionalRegisters, selectedAdditionalRegisterRules, out _, out _);
            }

            Progress++;
            // Progress was reset to 0 at start, so this matches after the last tick's second step;
            // any failed batch also ends the run.
            if ((Progress == (_numberOfReads * 2)) || (bHadError))
            {
                if (_intervalLoggerTimer != null)
                {
                    // Unlike the stop path in ToggleReading, this disposal does not wait for
                    // callbacks.
                    _intervalLoggerTimer.Dispose();
                    _intervalLoggerTimer = null;
                    _loggerInteraction.StayOpen = false;
                    SelectableY1Registers.AddRange(GraphRegisters.Select(r => new RegisterGraph(r)));
                    SelectableY2Registers.AddRange(GraphRegisters.Select(r => new RegisterGraph(r)));
                    _activityLog.SaveActivity(DisplayName, "IntervalLogger", DateTime.Now, Data);
                    IsReading = false;
                    CanRead = true;
                }
            }
        }

        /// <summary>
        /// Reads one batch and writes each value into the data row, the grid and, for numeric
        /// registers, the chart. results[j] is matched to selectedColumns[j] by position. Returns
        /// false when the read fails or returns nothing; the error outputs are discarded by
        /// MakeLogEvent.
        /// </summary>
        private bool ReadData(List<byte> destinationAddress, List<ushort> selectedRegisters, List<string> selectedColumns, List<ClsRegister.EnumRegisterType> registerTypes, DataRow logData, List<List<ushort>> selectedAdditionalRegisters, List<int> selectedAdditionalRegisterRules, out string errorMessage, out string stackTraceIfError)
        {
            errorMessage = null;
            stackTraceIfError = null;

            List<KmpRegister> results;
            if (_loggerInteraction.GetData(destinationAddress, selectedRegisters, out results, out errorMessage, out stackTraceIfError) && (results.Count > 0))
            {
                for (int j = 0; j < selectedRegisters.Count; j++)
                {
                    // Registers with extra ids: the main value is read, then the extra registers
                    // are read and joined by the register's rule; if that second read fails, the
                    // main value alone is stored as invariant-culture text.
                    if (selectedAdditionalRegisters[j] != null)
                    {
                        List<decimal> resultValues = new List<decimal>() { KmpRegisterConversion.ConvertToDecimal(results[j]) };
                        string value = resultValues[0].ToString(CultureInfo.InvariantCulture);
                        if (_loggerInteraction.GetData(destinationAddress, selectedAdditionalRegisters[j], out List<KmpRegister> additionalResults, out errorMessage, out stackTraceIfError))
                        {
                            foreach (var reg in additionalResults)
                            {
                                resultValues.Add(KmpRegisterConversion.ConvertToDecimal(reg));
                            }
                            value = _loggerSettings.SpecialRegisters.JoinRegisters(resultValues, selectedAdditionalRegisterRules[j]);
                        }
                        PlaceIntoRow(logData, selectedColumns[j], value, results[j].Unit);
                        UpdateDataGrid(logData, selectedColumns[j], KmpRegisterConversion.ConvertToString(results[j]), results[j].Unit);
                    }
                    else if (registerTypes[j] == ClsRegister.EnumRegisterType.IsStringAscii)
                    {
                        PlaceIntoRow(logData, selectedColumns[j], KmpRegisterConversion.ConvertToString(results[j]), results[j].Unit);
                        UpdateDataGrid(logData, selectedColumns[j], KmpRegisterConversion.ConvertToString(results[j]), results[j].Unit);
                    }
                    else
                    {
                        // All other registers are stored as numbers and also sent to the chart.
                        PlaceIntoRow(logData, selectedColumns[j], registerTypes[j], KmpRegisterConversion.ConvertToDecimal(results[j]), results[j].Unit);
                        UpdateDataGrid(logData, selectedColumns[j], registerTypes[j], KmpRegisterConversion.ConvertToDecimal(results[j]), results[j].Unit);
                        UpdateGraph(logData, selectedColumns[j], registerTypes[j], KmpRegisterConversion.ConvertToDecimal(results[j]), results[j].Unit);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Records the unit in RegisterUnit row 0, so the last unit read wins, and stores the value
        /// after GetRegisterValue has applied unit and type.
        /// </summary>
        private void PlaceIntoRow(DataRow dr, string registerName, ClsRegister.EnumRegisterType registerType, decimal registerValue, byte unit)
        {
            _loggerDataSet.Tables["RegisterUnit"].Rows[0][registerName] = unit;
            dr[registerName] = clsUtils.GetRegisterValue(registerValue, unit, registerType);
        }

        /// <summary>
        /// Text variant: records the unit and stores the string as is.
        /// </summary>
        private void PlaceIntoRow(DataRow dr, string registerName, string registerValue, byte unit)
        {
            _loggerDataSet.Tables["RegisterUnit"].Rows[0][registerName] = unit;
            dr[registerName] = registerValue;
        }

        /// <summary>
        /// Runs the special-register update on the data row first, then copies that row's cell into
        /// the newest grid row; the value arguments are not used.
        /// </summary>
        private void UpdateDataGrid(DataRow dr, string registerName, ClsRegister.EnumRegisterType registerType, decimal registerValue, byte unit)
        {
            dynamic dr_temp = DynamicRegisters.Last();
            _loggerSettings.SpecialRegisters.UpdateDataRow(dr);

            IDictionary<string, object> newRow_temp = dr_temp as IDictionary<string, object>;
            newRow_temp[registerName] = dr[registerName];
        }

        private void UpdateDataGrid(DataRow dr, string registerName, string registerValue, byte unit)
        {
            dynamic dr_temp = DynamicRegisters.Last();
            _loggerSettings.SpecialRegisters.UpdateDataRow(dr);

            IDictionary<string, object> newRow_temp = dr_temp as IDictionary<string, object>;
            newRow_temp[registerName] = dr[registerName];
        }

        /// <summary>
        /// Adds a chart point to the series named after the register; registers without a series
        /// are skipped by the null check.
        /// </summary>
        private void UpdateGraph(DataRow dr, string registerName, ClsRegister.EnumRegisterType registerType, decimal registerValue, byte unit)
        {
            try
            {
                // Date and string types cannot be plotted.
                if (registerType == ClsRegister.EnumRegisterType.IsDateTime
                    || registerType == ClsRegister.EnumRegisterType.IsString
                    || registerType == ClsRegister.EnumRegisterType.IsStringAscii)
                    return;

                // Any exception here is swallowed, so a bad value loses only its chart point and
                // the tick goes on.
                decimal value = Convert.ToDecimal(clsUtils.GetRegisterValue(registerValue, unit, registerType));
                GraphRegisters.FirstOrDefault(gr => gr.Name == registerName)?.Values.Add(new DataPoint
                {
                    Date = (DateTime)dr["Date"],
                    Value = value,
                });
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Checks every register in the checklist; RegisterInUse is updated only when a run starts.
        /// </summary>
        public void SelectAll()
        {
            foreach (var register in AvailableRegisters)
                register.Selected = true;
        }

        public void SelectNone()
        {
            foreach (var register in AvailableRegisters)
                register.Selected = false;
        }

        /// <summary>
        /// Puts one series on an axis or takes it off: y1OrY2 true means Y1, keepOrRemove true
        /// means show. The axis's bar/line flag sets the series type, even when removing.
        /// </summary>
        public void ToggleGraphRegister(RegisterGraph dataContext, bool keepOrRemove, bool y1OrY2)
        {
            // A null series (for example no item in the view) is ignored.
            if (dataContext == null)
                return;
            if (y1OrY2)
            {
                if (BarOrLineY1)
                    dataContext.SeriesType = SeriesType.BarSeriesY1;
                if (!BarOrLineY1)
                    dataContext.SeriesType = SeriesType.FastLineY1;
                if (keepOrRemove)
                {
                    // Contains prevents the same series appearing twice.
                    if (!SelectedRegisters.Contains(dataContext))
                        SelectedRegisters.Add(dataContext);
                }
                else
                {
                    SelectedRegisters.Remove(dataContext);
                }
            }
            else
            {
                if (BarOrLineY2)
                    dataContext.SeriesType = SeriesType.BarSeriesY2;
                if (!BarOrLineY2)
                    dataContext.SeriesType = SeriesType.FastLineY2;
                if (keepOrRemove)
                {
                    if (!SelectedRegisters.Contains(dataContext))
                        SelectedRegisters.Add(dataContext);
                }    
                else
                {
                    SelectedRegisters.Remove(dataContext);
                }
            }
            // Raised by hand because changing items does not replace the collection.
            NotifyOfPropertyChange(() => SelectedRegisters);
        }

        /// <summary>
        /// Switches every Y1 series between bars and fast lines: each is taken off the chart,
        /// retyped, and those marked Selected are re-added at the end.
        /// </summary>
        public void SetY1ChartType(bool bars)
        {
            foreach (RegisterGraph register in SelectableY1Registers)
            {
                SelectedRegisters.Remove(register);
                register.SeriesType = bars ? SeriesType.BarSeriesY1 : SeriesType.FastLineY1;
            }
            foreach (RegisterGraph register in SelectableY1Registers)
            {
                if (register.Selected)
                    SelectedRegisters.Add(register);
            }
        }

        /// <summary>
        /// Same as SetY1ChartType for the Y2 list and its series types.
        /// </summary>
        public void SetY2ChartType(bool bars)
        {
            foreach (RegisterGraph register in SelectableY2Registers)
            {
                SelectedRegisters.Remove(register);
                register.SeriesType = bars ? SeriesType.BarSeriesY2 : SeriesType.FastLineY2;
            }
            foreach (RegisterGraph register in SelectableY2Registers)
            {
                if (register.Selected)
                    SelectedRegisters.Add(register);
            }
        }

        /// <summary>
        /// True makes ToggleGraphRegister use bars on Y1, false fast lines.
        /// </summary>
        public bool BarOrLineY1
        {
            get { return _barOrLineY1; }
            set { Set(ref _barOrLineY1, value); }
        }

        /// <summary>
        /// True makes ToggleGraphRegister use bars on Y2, false fast lines.
        /// </summary>
        public bool BarOrLineY2
        {
            get { return _barOrLineY2; }
            set { Set(ref _barOrLineY2, value); }
        }
    }
}
