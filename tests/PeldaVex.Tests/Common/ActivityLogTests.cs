using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using PeldaVex.Common;
using PeldaVex.Interfaces;
using Xunit;

namespace PeldaVex.Tests.CommonLayer
{
    /// <summary>
    /// A session's log as the logger and configuration screens write it and the activity list
    /// reads it, in a temporary folder (the path a published user id gives).
    /// </summary>
    public class ActivityLogTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly Errors _errors = new Errors();

        public void Dispose()
        {
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        private ActivityLog Log(IActivityLogSettings settings)
        {
            var log = new ActivityLog(_errors);
            log.SetupLog(settings);
            log.ChangePath(_folder);
            return log;
        }

        [Fact]
        public void SavesListsAndDeletesAReadout()
        {
            var log = Log(new PeldaVex.Common.LogView());
            log.StartLog("MULTICAL 603", "mc603.png", "71234567", 6913, "02.05 (B5)", "CRC: 43981");
            var readout = new DataSet();
            readout.Tables.Add("Register").Columns.Add("Date", typeof(DateTime));
            readout.Tables["Register"].Columns.Add("60", typeof(decimal));
            readout.Tables["Register"].Rows.Add(new DateTime(2024, 3, 15), 12345m);
            log.SaveActivity("Daily", "StandardLogger", DateTime.Now, readout);
            log.EndLog();
            Assert.Empty(_errors.Seen);

            var listed = Log(new PeldaVex.Common.LogView());
            var activity = Assert.Single(listed.GetActivities());
            Assert.Equal(("71234567", (ushort)6913, "CRC: 43981"), (activity.SerialNumber, activity.MeterType, activity.Crc));
            var entry = Assert.Single(listed.LoadLogEntries(activity));
            Assert.Equal(("Daily", "StandardLogger"), (entry.Name, entry.Type));
            Assert.Equal(12345m, entry.Data.Tables["Register"].Rows[0]["60"]);

            listed.Delete(activity);
            Assert.Empty(listed.GetActivities());
            Assert.False(File.Exists(activity.ReadoutPaths.Single()));
        }

        [Fact]
        public void ConfigurationEntryReadsBackAsWritten()
        {
            var log = Log(new PeldaVex.Common.ConfigView());
            log.StartLog("MULTICAL 603", "mc603.png", "71234567", 6913);
            log.SaveActivity("Configuration", "Write", DateTime.Now, "{\"1004\":\"8760\"}");
            log.EndConfigurationLog();

            var activity = Assert.Single(Log(new PeldaVex.Common.ConfigView()).GetActivities());
            Assert.Equal("{\"1004\":\"8760\"}", Assert.Single(log.LoadConfigurationLogEntries(activity)).Data);
            Assert.Empty(Log(new PeldaVex.Common.LogView()).GetActivities());
            Assert.Empty(_errors.Seen);
        }

        private class Errors : ITrackEvents
        {
            public List<Exception> Seen { get; } = new List<Exception>();

            public void TrackEvent(string name, IDictionary<string, string> properties = null)
            {
            }

            public void TrackError(Exception ex, IDictionary<string, string> properties = null) => Seen.Add(ex);
        }
    }
}
