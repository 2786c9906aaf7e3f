/*
 * Integration tests that run the LogView connect and read path against a simulated meter port. The
 * constructor writes a key file and puts its path in an environment variable. Connect then chains
 * port picking, ClsMain, the KWM2200 meter and TasksViewModel, and waits until the logger tabs
 * have loaded. DailyLogger activates the daily tab and sets its date range, and Read starts a read
 * and waits for IsReading to drop. Dispose clears the variable, restores the default logger
 * features and deletes the key file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Keystone.Ports;
using LogView.Common;
using MeterSimulator;
using Metertool.Localization;
using PeldaVex.Common;
using PeldaVex.Host;
using PeldaVex.LogView;
using PeldaVex.LogView.Common;
using PeldaVex.LogView.KWM;
using PeldaVex.Tests.AppStart;
using Xunit;

namespace PeldaVex.Tests.LogViewLayer
{
    /// <summary>
    /// Parallel runs are off because the environment variable and ClsFeatures are process-wide, so
    /// tests running at once would overwrite each other's key file path and features.
    /// </summary>
    [CollectionDefinition("LogView", DisableParallelization = true)]
    public class LogViewCollection
    {
    }

    /// <summary>
    /// The LogView jobs as TasksViewModel joins them: ClsMain over the picked port, the KWM2200
    /// logger tabs, and the screens it builds, against the simulated flowIQ 2200 whose logger is
    /// protected.
    /// </summary>
    [Collection("LogView")]
    public class LoggerReadTests : IDisposable
    {
        /// <summary>
        /// Encrypts the key file and is the default answer to the password prompt; Connect accepts
        /// a different one so the two can be made to disagree.
        /// </summary>
        private const string Password = "Secret42";
        private const string PickFileSetting = "PELDAVEX_PICK_FILE";
        /// <summary>
        /// Dispose writes these back as the logger features, and ListsTheLoggersThatFeaturesAllow
        /// expects exactly these tabs in this order.
        /// </summary>
        private static readonly List<EnumLoggerName> DefaultLoggers = new List<EnumLoggerName> { EnumLoggerName.YearlyLog, EnumLoggerName.MonthlyLog, EnumLoggerName.DailyLog };

        private readonly SimulatedMeterPort _port = new SimulatedMeterPort(Path.Combine(AppContext.BaseDirectory, "meters", "KWM2200.json"));
        private readonly RecordingDialogs _dialogs = new RecordingDialogs();
        private readonly RecordingEvents _events = new RecordingEvents();
        private readonly string _keyFile;
        /// <summary>
        /// Set by Connect so a test can reach the meter's logger tasks and hook their events.
        /// </summary>
        private KWM2200 _meter;

        public LoggerReadTests()
        {
            // Trim drops a trailing newline from the key text.
            string key = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "meters", "KWM2200.key")).Trim();
            // The serial number here must match the one the simulated meter reports, which the
            // first test asserts.
            _keyFile = GarlenorKeyFile.Make(Password, "66012345", key);
            Environment.SetEnvironmentVariable(PickFileSetting, _keyFile);
            // The waits check on the Forms UI thread.
            FormsPlatform.Init();
        }

        public void Dispose()
        {
            // Setting null removes the variable, so the next test's constructor starts without it.
            Environment.SetEnvironmentVariable(PickFileSetting, null);
            ClsFeatures.SetLoggerFeatures(DefaultLoggers);
            File.Delete(_keyFile);
        }

        /// <summary>
        /// Picks the port and connects as the LogView tab does: the meter is identified, the
        /// protected logger unlocked with the key file and the password, and one screen made per
        /// logger tab.
        /// </summary>
        private async Task<TasksViewModel> Connect(string password = Password)
        {
            _dialogs.Password = password;
            var picker = new ComportPicker(new List<INativeSerial> { _port }, null, _dialogs);
            await picker.SelectCandidateComport("", ComportPicker.PreferedPort);
            var main = new ClsMain(picker, new clsCommon(_dialogs));
            _meter = new KWM2200(main);
            var activityLog = new ActivityLog(_events);
            activityLog.SetupLog(new PeldaVex.Common.LogView { Path = "LogViewTests" });

            var tasks = new TasksViewModel(_meter, activityLog, main, _dialogs, null, _events);
            tasks.InitializeLoggers();
            // Fails the test with the given message if IsLoaded never turns true.
            await ShownPages.Until(() => tasks.IsLoaded, () => "The loggers were not loaded.");
            return tasks;
        }

        private static async Task<StandardLoggerViewModel> DailyLogger(TasksViewModel tasks, DateTime from, DateTime to)
        {
            // Single throws if there is no daily tab or more than one.
            var daily = tasks.Items.OfType<StandardLoggerViewModel>().Single(s => s.DisplayName == ClsFileExtensionAndDescription.GetDescription(EnumLoggerName.DailyLog));
            // Activated through IActivate, as a conductor would do when the tab is shown.
            await ((IActivate)daily).ActivateAsync(CancellationToken.None);
            daily.SelectAll();
            // The cast assumes the daily logger uses a date-time range.
            var range = (DateTimeRangeSelectionViewModel)daily.RangeSelection;
            range.FromDate = from;
            range.ToDate = to;
            return daily;
        }

        private static async Task Read(StandardLoggerViewModel logger)
        {
            logger.PrepareRead();
            // A read counts as finished only when IsReading turns false, whether it succeeded or
            // failed.
            await ShownPages.Until(() => !logger.IsReading, () => "The read did not end.");
        }

        [Fact]
        public async Task ListsTheLoggersThatFeaturesAllow()
        {
            var tasks = await Connect();

            Assert.Equal("66012345", tasks.SerialNo);
            Assert.Equal(DefaultLoggers.Select(ClsFileExtensionAndDescription.GetDescription), tasks.Items.Select(i => i.DisplayName));
            // Depths come back as strings in tab order: yearly 2, monthly 3, daily 40.
            Assert.Equal(new[] { "2", "3", "40" }, tasks.Items.Cast<StandardLoggerViewModel>().Select(s => s.ActualLogDepth));
            Assert.Empty(_events.Errors);
        }

        [Fact]
        public async Task RangeWithoutEntriesReadsNothingAndSaysNothing()
        {
            var daily = await DailyLogger(await Connect(), new DateTime(2023, 6, 1), new DateTime(2023, 6, 30));
            // Messages from connecting are cleared, so the assertion below sees only what the read
            // raised.
            _dialogs.Messages.Clear();

            await Read(daily);

            Assert.Equal(0, daily.Data.Tables["Register"].Rows.Count);
            Assert.Empty(_dialogs.Messages);
        }

        [Fact]
        public async Task LostLinkKeepsFirstBatchAndSaysConnectionLost()
        {
            var daily = await DailyLogger(await Connect(), new DateTime(2024, 2, 15), new DateTime(2024, 3, 5));
            // After the first progress report the port stops answering, so only the first batch
            // arrives.
            _meter.Loggers.Single(t => t.LoggerName == EnumLoggerName.DailyLog).Progessed += _ => _port.Fault = ReplyFault.Silent;

            await Read(daily);

            // The range 15 Feb to 5 Mar 2024 covers 20 days (15 in February of the leap year and 5
            // in March), and only the 16 rows of the first batch are kept.
            Assert.Equal(16, daily.Data.Tables["Register"].Rows.Count);
            Assert.Contains((Resources.Error, Resources.LostTheConnectionToTheMeter), _dialogs.Messages);
        }
    }
}
