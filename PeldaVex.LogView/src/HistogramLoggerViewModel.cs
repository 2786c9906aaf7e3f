/*
 * Reads histogram data from a meter through ClsMain, or shows a previously saved DataSet, and
 * exposes it for binding as a row table and a chart series. The logger-settings constructor leaves
 * setup to OnInitializeAsync, which builds the column info and calls InitPort once. The DataSet
 * constructor fills everything at once and disables reading. PrepareRead checks the serial number
 * and then runs ReadData on a worker task; ReadData fetches limits, values and serial number,
 * rebuilds _histDs, saves it to the activity log and calls UpdateRegisters. Reset clears the
 * histogram on the device and then reads again.
 */
using Caliburn.Micro;
using PeldaVex.Common;
using PeldaVex.Interfaces;
using PeldaVex.LogView.Common;
using Metertool.Localization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Threading;
using System.Threading.Tasks;

namespace PeldaVex.LogView
{
    class HistogramLoggerViewModel : ContextualScreen
    {
        ClsMain _loggerInteraction;
        IDialogService _dialogService;
        ActivityLog _activityLog;
        ITaskTab _loggerSettings;
        bool _isInitialized;

        /// <summary>
        /// Current histogram data, which UpdateRegisters projects into DynamicRegisters and
        /// GraphRegisters; a successful read replaces it wholesale, while the DataSet constructor
        /// merges saved data into it.
        /// </summary>
        Data.HistogramDataSet _histDs = new Data.HistogramDataSet();

        bool _canRead;
        bool _isReading;
        BindableCollection<ExpandoObject> _dynamicRegisters = new BindableCollection<ExpandoObject>();
        BindableCollection<HistogramDataPoint> _graphRegisters = new BindableCollection<HistogramDataPoint>();
        BindableCollection<RegisterInfo> _registerInfo = new BindableCollection<RegisterInfo>();

        public HistogramLoggerViewModel(ITaskTab loggerSettings, ClsMain loggerInteraction, IDialogService dialogService, ActivityLog activityLog)
        {
            _loggerSettings = loggerSettings;
            _loggerInteraction = loggerInteraction;
            _dialogService = dialogService;
            _activityLog = activityLog;
            CanRead = true;
            DisplayName = _loggerSettings.Description;
        }
        /// <summary>
        /// Constructor for viewing saved data: marking the view initialized makes OnInitializeAsync
        /// skip port setup, and CanRead stays false so this view never reads from a device.
        /// </summary>
        public HistogramLoggerViewModel(string name, DataSet data)
        {
            _isInitialized = true;
            DisplayName = name;
            CanRead = false;
            // Maps each Register column name to a localized heading; nameof keeps the names in
            // step with the typed dataset's columns.
            RegisterInfo = new BindableCollection<RegisterInfo>()
            {
                new RegisterInfo(){ RegisterName = nameof(_histDs.Register.HistogramLimitMin), RegisterTranslation = Resources.Minimum},
                new RegisterInfo(){ RegisterName = nameof(_histDs.Register.HistogramLimitMax), RegisterTranslation = Resources.Maximum},
                new RegisterInfo(){ RegisterName = nameof(_histDs.Register.HistogramValue), RegisterTranslation = Resources.Volume }
            };
            // Merge copies the saved tables into the empty typed dataset so its Register rows are
            // there for UpdateRegisters.
            _histDs.Merge(data);
            UpdateRegisters();
        }
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // This guard lets setup run only once, and it keeps a view built from a DataSet away
            // from _loggerInteraction, which that constructor leaves null.
            if (_isInitialized)
                return base.OnInitializeAsync(cancellationToken);
            RegisterInfo = new BindableCollection<RegisterInfo>()
            {
                new RegisterInfo(){ RegisterName = nameof(_histDs.Register.HistogramLimitMin), RegisterTranslation = Resources.Minimum},
                new RegisterInfo(){ RegisterName = nameof(_histDs.Register.HistogramLimitMax), RegisterTranslation = Resources.Maximum},
                new RegisterInfo(){ RegisterName = nameof(_histDs.Register.HistogramValue), RegisterTranslation = Resources.Volume }
            };
            // The port is opened here, after RegisterInfo is set, and only for views created with
            // logger settings.
            _loggerInteraction.InitPort();

            _isInitialized = true;
            return base.OnInitializeAsync(cancellationToken);
        }
        public bool CanRead
        {
            get { return _canRead; }
            private set { Set(ref _canRead, value); }
        }
        public BindableCollection<ExpandoObject> DynamicRegisters
        {
            get { return _dynamicRegisters; }
            set { Set(ref _dynamicRegisters, value); }
        }
        public BindableCollection<HistogramDataPoint> GraphRegisters
        {
            get { return _graphRegisters; }
            set { Set(ref _graphRegisters, value); }
        }
        public BindableCollection<RegisterInfo> RegisterInfo
        {
            get { return _registerInfo; }
            set { Set(ref _registerInfo, value); }
        }
        public bool IsReading
        {
            get { return _isReading; }
            set { Set(ref _isReading, value); }
        }
        /// <summary>
        /// Builds a fresh ExpandoObject table, one entry per Register row, and swaps it into
        /// DynamicRegisters in a single assignment, but adds points to the existing GraphRegisters,
        /// so callers clear that collection before reloading, as PrepareRead does.
        /// </summary>
        private void UpdateRegisters()
        {
            var table = new BindableCollection<ExpandoObject>();
            foreach (var row in _histDs.Register)
            {
                dynamic rowExpando = new ExpandoObject();
                rowExpando.HistogramLimitMin = row.HistogramLimitMin;
                rowExpando.HistogramLimitMax = row.HistogramLimitMax;
                rowExpando.HistogramValue = row.HistogramValue;
                GraphRegisters.Add(new HistogramDataPoint()
                {
                    HistogramRange = ((double)row.HistogramLimitMin).ToString() + " <= x < " + ((double)row.HistogramLimitMax).ToString(),
                    HistogramValue = Convert.ToDouble(row.HistogramValue)
                });
                table.Add(rowExpando as ExpandoObject);
            }
            DynamicRegisters = table;
        }
        /// <summary>
        /// CanRead is restored after a failed serial check, so the meter can be read again once it
        /// is reconnected.
        /// </summary>
        public async void PrepareRead()
        {
            // Turning CanRead off first blocks a second read while this one is running, and both
            // collections are emptied before the serial check so old data is not shown.
            CanRead = false;
            DynamicRegisters.Clear();
            GraphRegisters.Clear();
            if (!_loggerInteraction.ValidateSerialNo(_loggerSettings.DestinationAddress))
            {
                await _dialogService.ShowMessage(Resources.Message, Resources.PleaseReconnectTheMeterBeforeReadingIt, Resources.OK);
                CanRead = true;
                return;
            }
            
            IsReading = true;
            // ReadData runs on the thread pool, and CanRead comes back once it finishes, whether
            // the read succeeded or not.
            await Task.Run(() => ReadData());
            CanRead = true;
        }
        private async Task ReadData()
        {
            List<decimal> histogramLimits = new List<decimal>();
            byte limitUnit = 0;
            DateTime startTime = default(DateTime);
            DateTime lastUpdateTime = default(DateTime);
            List<decimal> histogramValues = new List<decimal>();
            byte valueUnit = 0;
            string serialNo = "0";

            // StayOpen is set before the sequence of device calls and cleared after it; each call
            // runs only if the previous one succeeded, so errorStr holds the message of the first
            // failure.
            _loggerInteraction.StayOpen = true;
            bool clsRead = false; string errorStr = string.Empty;
            (clsRead, errorStr, _) = await _loggerInteraction.Authorize(_loggerSettings.DestinationAddress);
            if (clsRead)
                clsRead = _loggerInteraction.GetHistogramLimits(
                    63,
                    out _, out _,
                    out histogramLimits,
                    out _, out limitUnit,
                    out errorStr, out _);
            if (clsRead)
                clsRead = _loggerInteraction.GetHistogramValues(
                    63,
                    out _, out _,
                    out startTime, out lastUpdateTime,
                    out histogramValues, 
                    out _, out valueUnit,
                    out errorStr, out _);
            if (clsRead)
                clsRead = _loggerInteraction.ReadSerialNo((byte)63, out serialNo);
            _loggerInteraction.StayOpen = false;

            // N bins need N+1 boundaries, so three limits [0, 10, 20] must come with two values;
            // any other count is reported as an error and nothing is stored.
            if (clsRead && histogramLimits.Count != histogramValues.Count + 1)
            {
                clsRead = false;
                errorStr = "HistogramLimitsError";
            }

            if (clsRead)
            {
                // A new dataset replaces the old one, so only rows from this read remain; its
                // single header row carries serial number, times and units.
                _histDs = new Data.HistogramDataSet();
                var header = _histDs.HistogramData.NewHistogramDataRow();
                header.SerialNo = serialNo;
                header.StartTime = startTime;
                header.LastUpdateTime = lastUpdateTime;
                header.LimitUnit = limitUnit;
                header.ValueUnit = valueUnit;
                _histDs.HistogramData.AddHistogramDataRow(header);
                // Bin i spans limits i and i+1, so limits [0, 10, 20] with values [5, 7] give the
                // rows 0–10 holding 5 and 10–20 holding 7.
                for (int i = 0; i < histogramValues.Count; i++)
                {
                    var row = _histDs.Register.NewRegisterRow();
                    row.HistogramLimitMin = histogramLimits[i];
                    row.HistogramLimitMax = histogramLimits[i + 1];
                    row.HistogramValue = histogramValues[i];
                    _histDs.Register.AddRegisterRow(row);
                }

                // The dataset is saved to the activity log before it is displayed, so the log
                // holds exactly what the view shows.
                _activityLog.SaveActivity(DisplayName, "HistogramLogger", DateTime.Now, _histDs);
                UpdateRegisters();
            }
            if (!clsRead)
            {
                _dialogService.ShowMessage(Resources.Message, Resources.Error + Environment.NewLine + errorStr, Resources.OK);
            }
            // Reached on both the success and the failure path, so the reading indicator always
            // clears.
            IsReading = false;
        }
        public void Reset()
        {
            // On success, the histogram is cleared on the device and PrepareRead reads it again,
            // so the view reloads from the device; on failure, the error is shown and the current
            // data stays.
            bool clsRead = _loggerInteraction.ClrHistogram(63, out string errorStr, out _);
            if (!clsRead)
            {
                _dialogService.ShowMessage(Resources.Message, Resources.Error + Environment.NewLine + errorStr, Resources.OK);
                return;
            }
            else
                PrepareRead();
        }
    }
}
