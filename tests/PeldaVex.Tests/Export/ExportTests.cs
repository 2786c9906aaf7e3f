using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Ionic.Zip;
using Metertool.Localization;
using PeldaVex.Common;
using PeldaVex.Common.ViewModels;
using PeldaVex.Interfaces;
using Xunit;

namespace PeldaVex.Tests.Export
{
    /// <summary>
    /// J17: a readout stored by ActivityLog, listed by the LogView activity log, shared through
    /// ShareFileViewModel (FileShareManager, ExcelHelper's cells, DotNetZip). The export writes to
    /// the local application data folder, so these run one at a time.
    /// </summary>
    [Collection("Forms")]
    public class ExportTests : IDisposable
    {
        private const string Serial = "66112233";
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "peldavex-export-" + Guid.NewGuid().ToString("N"));
        private readonly CopyingShare _share;
        private readonly RecordingDialogs _dialogs = new RecordingDialogs();
        private readonly ShareFileViewModel _shareFile;
        private readonly string _readout;

        public ExportTests()
        {
            // What the phone has and .NET lacks: code page 1252 for the zip entry names, and the app data folder.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            Directory.CreateDirectory(_dir);
            _share = new CopyingShare(_dir);

            var navigation = new RecordingNavigation();
            var activityLog = new ActivityLog(new FailingEvents());
            var logList = new ActivityLogViewModel<IDevice, Screen, PeldaVex.Common.LogView>(navigation, null, activityLog, _share, _dialogs,
                new PeldaVex.Common.LogView(), new EventAggregator(), new FailingEvents());
            logList.HandleAsync(Path.Combine(_dir, "user"), CancellationToken.None).Wait();

            activityLog.StartLog("MC603", "mc603.png", Serial, 0x1A01);
            activityLog.SaveActivity("DailyLog", "Standard", DateTime.Now,
                Readout(Serial, (new DateTime(2024, 1, 31), 1234.5m, 56.78m), (new DateTime(2024, 2, 1), 1240.25m, 57.01m)));
            activityLog.EndLog();
            ((IActivate)logList).ActivateAsync(CancellationToken.None).Wait();

            var entry = (ActivityLogEntryViewModel)logList.Items.Single().Single();
            _readout = entry.Activity.ReadoutPaths.Single();
            logList.Send(entry);
            _shareFile = (ShareFileViewModel)navigation.Pages.Single();
        }

        /// <summary>A daily log as the LogView keeps it: units, registers in use, serial number, rows (E1, V1).</summary>
        internal static DataSet Readout(string serial, params (DateTime Date, decimal Energy, decimal Volume)[] rows)
        {
            var ds = new DataSet("LoggerDataSet") { Namespace = "http://tempuri.org/LogViewDataSet.xsd" };
            var unit = ds.Tables.Add("RegisterUnit");
            var inUse = ds.Tables.Add("RegisterInUse");
            ds.Tables.Add("SerialNo").Columns.Add("SerialNo", typeof(string));
            var register = ds.Tables.Add("Register");
            register.Columns.Add("Id", typeof(int));
            register.Columns.Add(new DataColumn("Date", typeof(DateTime)) { DateTimeMode = DataSetDateTime.Utc });
            foreach (var name in new[] { "r000060", "r000068" })
            {
                unit.Columns.Add(name, typeof(byte));
                inUse.Columns.Add(name, typeof(bool));
                register.Columns.Add(name, typeof(decimal));
            }
            unit.Rows.Add((byte)2, (byte)40);
            inUse.Rows.Add(true, true);
            ds.Tables["SerialNo"].Rows.Add(serial);
            for (int i = 0; i < rows.Length; i++)
                register.Rows.Add(i + 1, rows[i].Date, rows[i].Energy, rows[i].Volume);
            return ds;
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
            foreach (var xlsx in Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Serial + "_*.xlsx"))
                File.Delete(xlsx);
        }

        private static string[][] SheetRows(Stream xlsx)
        {
            using (var document = SpreadsheetDocument.Open(xlsx, false))
            {
                var sheet = document.WorkbookPart.Workbook.Sheets.Elements<Sheet>().Single();
                var cells = ((WorksheetPart)document.WorkbookPart.GetPartById(sheet.Id)).Worksheet.GetFirstChild<SheetData>()
                    .Elements<Row>().SelectMany(r => r.Elements<Cell>().Select(c => (Row: (int)r.RowIndex.Value, Text: c.InlineString?.Text?.Text ?? c.CellValue?.Text)));
                return Enumerable.Range(0, 7).Select(i => cells.Where(c => c.Row == i).Select(c => c.Text).ToArray()).ToArray();
            }
        }

        private static string OaDate(int year, int month, int day) => new DateTime(year, month, day).ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture);

        [Fact]
        public void ExcelHasSerialHeadersWithUnitsAndValues()
        {
            _shareFile.Excel = true;
            _shareFile.CheckPasswordMatch();

            using (var xlsx = File.OpenRead(_share.Copies.Single()))
            {
                var rows = SheetRows(xlsx);
                Assert.Equal(new[] { Resources.SerialNumber, Serial }, rows[1]);
                Assert.Equal(new[] { "Id", "Date", "Energy E1 [kWh]", "Volume V1 [m3]" }, rows[3]);
                Assert.Equal(new[] { "1", OaDate(2024, 1, 31), "1234.5", "56.78" }, rows[4]);
                Assert.Equal(new[] { "2", OaDate(2024, 2, 1), "1240.25", "57.01" }, rows[5]);
            }
            Assert.Empty(_dialogs.Messages);
        }

        [Fact]
        public void ZipHoldsTheStoredReadout()
        {
            _shareFile.Zip = true;
            _shareFile.CheckPasswordMatch();

            using (var zip = ZipFile.Read(_share.Copies.Single()))
            {
                var entry = zip.Entries.Single();
                Assert.Equal(Path.GetFileName(_readout), entry.FileName);
                Assert.False(entry.UsesEncryption);
                var content = new MemoryStream();
                entry.Extract(content);
                Assert.Equal(File.ReadAllBytes(_readout), content.ToArray());
            }
        }

        [Fact]
        public void ZipWithPasswordOpensWithThatPassword()
        {
            _shareFile.Zip = true;
            _shareFile.Password = true;
            _shareFile.PasswordEntry = _shareFile.PasswordVerifyEntry = "m3ter";
            _shareFile.CheckPasswordMatch();

            using (var zip = ZipFile.Read(_share.Copies.Single()))
            {
                var entry = zip.Entries.Single();
                Assert.True(entry.UsesEncryption);
                Assert.Throws<BadPasswordException>(() => entry.ExtractWithPassword(new MemoryStream(), "other"));
                var content = new MemoryStream();
                entry.ExtractWithPassword(content, "m3ter");
                Assert.Equal(File.ReadAllBytes(_readout), content.ToArray());
            }
        }

        [Fact]
        public void ExcelWithPasswordIsSharedAsProtectedZip()
        {
            _shareFile.Excel = true;
            _shareFile.Password = true;
            _shareFile.PasswordEntry = _shareFile.PasswordVerifyEntry = "m3ter";
            _shareFile.CheckPasswordMatch();

            using (var zip = ZipFile.Read(_share.Copies.Single()))
            {
                var entry = zip.Entries.Single();
                Assert.EndsWith(".xlsx", entry.FileName);
                Assert.True(entry.UsesEncryption);
                var xlsx = new MemoryStream();
                entry.ExtractWithPassword(xlsx, "m3ter");
                xlsx.Position = 0;
                Assert.Equal(new[] { "Id", "Date", "Energy E1 [kWh]", "Volume V1 [m3]" }, SheetRows(xlsx)[3]);
            }
        }

        [Fact]
        public void NoFileTypeIsRefused()
        {
            _shareFile.CheckPasswordMatch();

            Assert.Equal(new[] { "You need to select which file type to share" }, _dialogs.Messages);
            Assert.Empty(_share.Copies);
        }

        [Theory]
        [InlineData("", "", "Password can't be empty")]
        [InlineData("m3ter", "meter", "Doesn't match")]
        public void BadPasswordIsRefused(string password, string verify, string message)
        {
            _shareFile.Zip = true;
            _shareFile.Password = true;
            _shareFile.PasswordEntry = password;
            _shareFile.PasswordVerifyEntry = verify;
            _shareFile.CheckPasswordMatch();

            Assert.Equal(new[] { message }, _dialogs.Messages);
            Assert.Empty(_share.Copies);
        }
    }
}
