/*
 * Exports data for sharing, either as an Excel workbook built by ExcelHelper or as a zip of an
 * activity's readout files handed to the share service. SaveData is the static entry point: it
 * creates a new FileShareManager, gives it the share service and switches on FileType. The Excel
 * cases call ExportToExcel(string, DataSet), which wraps the first table in a DataView and passes
 * column names and the instance's serial, customer and time fields to ExcelHelper. The zip case
 * copies the readouts into a scratch folder, compresses and shares it, then removes the folder.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Metertool.Localization;
using PeldaVex.Common.ViewModels;
using PeldaVex.Interfaces;
using Spire.Xls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using Color = DocumentFormat.OpenXml.Spreadsheet.Color;
using Font = DocumentFormat.OpenXml.Spreadsheet.Font;
using Path = System.IO.Path;

namespace PeldaVex.Common.ViewModels.FileShare
{
    public class FileShareManager : Interfaces.IUCDataContainer
    {
        private PeldaVex.Interfaces.IShareFiles m_fileShare;
        private IDialogService _dialogService;
        public static string AppFolder => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        /// <summary>
        /// Serial and customer default to empty strings, and both timestamps default to
        /// construction time; SaveData sets none of these on the instance it creates, so its
        /// exports pass these defaults.
        /// </summary>
        string m_SerialNo = "";
        public string SerialNo
        {
            get { return m_SerialNo; }
            set { m_SerialNo = value; }
        }
        string m_CustomerNo = "";
        public string CustomerNo
        {
            get { return m_CustomerNo; }
            set { m_CustomerNo = value; }
        }
        DateTime m_StartTime = DateTime.Now;
        public DateTime StartTime
        {
            get { return m_StartTime; }
            set { m_StartTime = value; }
        }
        DateTime m_LastUpdateTime = DateTime.Now;
        public DateTime LastUpdateTime
        {
            get { return m_LastUpdateTime; }
            set { m_LastUpdateTime = value; }
        }
        private DataView m_ItemsSource;
        public DataView ItemsSource
        {
            get { return m_ItemsSource; }
            set
            {
                // The container owns its view. Replacing it with a different view disposes the old
                // one, while the first assignment or reassigning the same object disposes nothing.
                if (m_ItemsSource != null &&
                    m_ItemsSource != value)
                {
                    m_ItemsSource.Dispose();
                }
                m_ItemsSource = value;
            }
        }
        private List<string> m_HeaderList;
        public List<string> HeaderList
        {
            get { return m_HeaderList; }
            set { m_HeaderList = value; }
        }
        private DataSet generatedDataSet;
        public DataSet GeneratedDataSet
        {
            get { return generatedDataSet; }
            set { generatedDataSet = value; }
        }
        /// <summary>
        /// Wraps the first table whatever its name, so with several tables this need not be the
        /// Register table that SaveData checks; a set with no tables makes the indexer throw.
        /// </summary>
        public DataView tempView(DataSet ds)
        {
            return new DataView(ds.Tables[0]);
        }
        public static void SaveData(DataSet ds, string dataDir,
            ref bool blnDataWasSaved, string logFileName, string logFileExtension, FileType fileType, ActivityLogEntryViewModel _logEntry, IShareFiles m_fileShare, string password)
        {
            try
            {
                FileShareManager fm = new FileShareManager();
                fm.m_fileShare = m_fileShare;
                int cnt = 0;

                switch (fileType)
                {
                    case FileType.Excel:
                        // Exports only when a table named Register exists and has at least one
                        // row; otherwise it returns without exporting and leaves blnDataWasSaved
                        // as it was.
                        if (ds?.Tables["Register"] != null)
                        {
                            cnt = ds.Tables["Register"].Rows.Count;
                        }
                        if (cnt < 1)
                        {
                            return;
                        }
                        fm.ExportToExcel("", ds);
                        break;
                    case FileType.ExcelPassword:
                        if (ds?.Tables["Register"] != null)
                        {
                            cnt = ds.Tables["Register"].Rows.Count;
                        }
                        if (cnt < 1)
                        {
                            return;
                        }
                        fm.ExportToExcel(password, ds);
                        break;
                    case FileType.Zip:
                        // Both paths sit under local application data, and the archive is named
                        // after the entry's serial number, so serial 1234 gives 1234.zip there.
                        var dirToBeCompressed = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Share");
                        var zipLogFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _logEntry.SerialNumber + ".zip");
                        if (File.Exists(zipLogFileName))
                        {
                            File.Delete(zipLogFileName);
                        }

                        // Clearing and recreating the scratch folder means the archive holds only
                        // this entry's readouts, with nothing left from an earlier share.
                        if (Directory.Exists(dirToBeCompressed))
                        {
                            Directory.Delete(dirToBeCompressed, true);
                        }
                        if (!Directory.Exists(dirToBeCompressed))
                        {
                            Directory.CreateDirectory(dirToBeCompressed);
                        }

                        // File.Copy runs without overwrite, so if two readout paths share a file
                        // name the second copy throws an IOException, which the catch below
                        // rewraps.
                        foreach (var readout in _logEntry.Activity.ReadoutPaths)
                        {
                            File.Copy(readout, Path.Combine(dirToBeCompressed, Path.GetFileName(readout)));
                        }
                        if (string.IsNullOrEmpty(password))
                        {
                            // Entry names are encoded with code page 1252, and with an empty or
                            // null password the archive is written unencrypted.
                            using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(System.Text.Encoding.GetEncoding(1252)))
                            {
                                zip.AddDirectory(dirToBeCompressed, "");
                                zip.Save(zipLogFileName);
                            }
                        }
                        else
                        {
                            using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(System.Text.Encoding.GetEncoding(1252)))
                            {
                                // The password is set before the directory is added, so WinZip
                                // AES-256 encryption applies to every entry.
                                zip.Password = password;
                                zip.Encryption = Ionic.Zip.EncryptionAlgorithm.WinZipAes256;
                                zip.AddDirectory(dirToBeCompressed, "");
                                zip.Save(zipLogFileName);
                            }
                        }
                        // The zip stays for the share target, which reads it after ShareFile
                        // returns; the next share of this serial number replaces it.
                        m_fileShare.ShareFile(Resources.ShareThis, zipLogFileName);
                        // Only the scratch copies are removed here. If ShareFile throws, this line
                        // is skipped and the folder stays until the next zip share deletes it.
                        Directory.Delete(dirToBeCompressed, true);
                        break;
                    // ZipPassword and any other value produce no output; a password-protected zip
                    // comes from Zip with a non-empty password.
                    case FileType.ZipPassword:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message is the original's
                // full text, so callers cannot catch by the original exception type.
                throw new Exception(ex.ToString());
            }
        }
        public void ExportToExcel(string Password)
        {
            // Always throws NotSupportedException; exports go through the overload that takes a
            // DataSet.
            throw new NotSupportedException();
        }

        public void ExportToExcel(string Password, DataSet ds)
        {
            DataView dv = tempView(ds);

            // Column names are added once for each row of each table. A table with 2 rows and 3
            // columns adds 6 entries, each name twice, and an empty table adds none.
            var headerList = new List<string>();
            foreach (DataTable dt in ds.Tables)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        headerList.Add(Convert.ToString(dt.Columns[j]));
                    }
                }
            }
            ExcelHelper.ExportDataGridToExcel(dv, m_SerialNo, m_CustomerNo, StartTime, LastUpdateTime, headerList, Password, m_fileShare);
        }
    }
}
