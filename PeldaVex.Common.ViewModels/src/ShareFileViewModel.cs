/*
 * Lets the user share an activity log entry, either as a zip built by FileShareManager or as an
 * Excel workbook, which can be wrapped in a password-protected zip. The view binds the Excel, Zip,
 * Xml and Password flags and the two password entries. CheckPasswordMatch validates the passwords
 * when Password is set, then calls ShareFile, which picks the path. The Excel path reads each
 * .LogView readout as XML into a DataSet and folds its tables into a CustomRegisterParent. It
 * writes one worksheet per parent with the Open XML SDK and hands the xlsx, or an AES-encrypted
 * zip of it, to IShareFiles.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Ionic.Zip;
using Metertool.Localization;
using PeldaVex.Common.ViewModels.FileShare;
using PeldaVex.Interfaces;
using PeldaVex.LogView.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml;
using Screen = Caliburn.Micro.Screen;

namespace PeldaVex.Common.ViewModels
{
	class ShareFileViewModel : Screen
	{
		/// <summary>
		/// Receives the finished file path at the end of both the plain Excel path and the zipped
		/// Excel path.
		/// </summary>
		IShareFiles m_fileShare { get; }
		IDialogService _dialogService { get; }

		/// <summary>
		/// Backing fields for the two password boxes; PasswordValidation compares them and
		/// ShareFile passes the first one on.
		/// </summary>
		private string _passwordEntry;
		private string _passwordVerifyEntry;

		private bool _excel;
		private bool _zip;
		private bool _xml;
		private bool _password;

		public string Translation { get; }

		public ICommand ExportToExcelCommand { get; private set; }
		public ShareFileViewModel(
			ActivityLogEntryViewModel logEntry,
			INavigationService navigationService,
			IShareFiles fileShare,
			IDialogService dialogService
			)
		{
			m_navigationService = navigationService;
			this.m_fileShare = fileShare;

			DisplayName = "Share File";

			// The log entry supplies the serial number and log date for file names and the readout
			// paths that ExportToExcel converts.
			_logEntry = logEntry;
			_dialogService = dialogService;
		}

		/// <summary>
		/// Builds one worksheet's cells from a parent: row 1 holds an identity label and value, row
		/// 3 the register headers, and rows 4 onward the register values. Register is a flat list
		/// read row by row, so a new sheet row starts after every Headers.Count values. Example
		/// with 3 headers and 7 values: rows 4 and 5 are full and row 6 holds one cell.
		/// </summary>
		static SheetData CreateSheetData(WorkbookStylesPart stylesPart, CustomRegisterParent dataParent)
		{
			SheetData sheetData = new SheetData();
			// Create list of column names
			List<char> alpha = new List<char>((Enumerable.Range(65, 26)
										.Select(i => (char)i).ToArray()));
			// Column letters A to Z followed by AA to LZ give 338 names, so a parent can have at
			// most 337 headers before GetRange below runs out.
			List<string> columnName = new List<string>();
			foreach (char alpha1 in alpha)
			{
				columnName.Add(alpha1.ToString());
			}
			foreach (char alpha2 in alpha)
			{
				columnName.Add("A" + alpha2.ToString());
			}
			foreach (char alpha2 in alpha)
			{
				columnName.Add("B" + alpha2.ToString());
			}
			foreach (char alpha2 in alpha)
			{
				columnName.Add("C" + alpha2.ToString());
			}
			foreach (char alpha2 in alpha)
			{
				columnName.Add("D" + alpha2.ToString());
			}
			foreach (char alpha2 in alpha)
			{
				columnName.Add("E" + alpha2.ToString());
			}
			foreach (char alpha2 in alpha)
			{
				columnName.Add("F" + alpha2.ToString());
			}
			foreach (char alpha2 in alpha)
			{
				columnName.Add("G" + alpha2.ToString());
			}
			foreach (char alpha2 in alpha)
			{
				columnName.Add("H" + alpha2.ToString());
			}
			foreach (char alpha2 in alpha)
			{
				columnName.Add("I" + alpha2.ToString());
			}
			foreach (char alpha2 in alpha)
			{
				columnName.Add("J" + alpha2.ToString());
			}
			foreach (char alpha2 in alpha)
			{
				columnName.Add("K" + alpha2.ToString());
			}
			foreach (char alpha2 in alpha)
			{
				columnName.Add("L" + alpha2.ToString());
			}

			// Add headers to excel sheet
			List<string> column = columnName.GetRange(0, dataParent.Headers.Count + 1);
			Row r = new Row();
			uint rowIndex = 1U;
			r.RowIndex = rowIndex;

			// Add serial number or customer number first. Row 1
			if (dataParent.SerialNumber.ToString() != "")
			{
				var TextCell1 = new Common.ViewModels.FileShare.HeaderCell(column[0], Resources.SerialNumber, (int)rowIndex, stylesPart.Stylesheet, System.Drawing.Color.Teal, 12.0, true);
				r.Append(TextCell1);
				// This value cell has no cell reference, so it lands in the cell after the label.
				Cell c = new Cell() { CellValue = new CellValue(dataParent.SerialNumber.ToString()) };
				r.Append(c);

			}
			else if (dataParent.CustomerNo.ToString() != "")
			{
				var TextCell1 = new Common.ViewModels.FileShare.HeaderCell(column[0], Resources.CustomerNo, (int)rowIndex, stylesPart.Stylesheet, System.Drawing.Color.Purple, 12.0, true);
				r.Append(TextCell1);
				Cell c = new Cell() { CellValue = new CellValue(dataParent.CustomerNo.ToString()) };
				r.Append(c);
			}
			else
			{
				var TextCell1 = new Common.ViewModels.FileShare.HeaderCell(column[0], Resources.CustomerNo, (int)rowIndex, stylesPart.Stylesheet, System.Drawing.Color.Purple, 12.0, true);
				r.Append(TextCell1);
				Cell c = new Cell() { CellValue = new CellValue("N/A") };
				r.Append(c);
			}

			sheetData.Append(r);

			//Row 3 with register headers
			Row r1 = new Row();
			rowIndex = 3U;
			r1.RowIndex = rowIndex;

			//Create Headers
			List<string> allHeaders = new List<string>();
			int colpointer = 0;
			for (int i = 0; i < dataParent.Headers.Count; i++)
			{
				allHeaders.Add(dataParent.Headers[i].FullHeader);
				var headerCell = new Common.ViewModels.FileShare.HeaderCell(column[colpointer], dataParent.Headers[i].FullHeader, (int)rowIndex, stylesPart.Stylesheet, System.Drawing.Color.LightGray, 12.0, true);
				r1.Append(headerCell);
				colpointer++;
			}

			// Create content
			List<Row> rows;
			rowIndex = 3U;
			// rows[0] is a placeholder for row 3, so the row with sheet index n sits at rows[n -
			// 3]; the first data value raises rowIndex to 4 and uses rows[1].
			rows = new List<Row>
			{
				new Row { RowIndex = rowIndex }
			};
			colpointer = 0;

			// Populate excelfile
			for (int i = 0; i < dataParent.Register.Count; i++)
			{
				// Every Headers.Count values start a new row, and colpointer goes back to column
				// A.
				if (i % dataParent.Headers.Count == 0)
				{
					rowIndex++;
					colpointer = 0;
					rows.Add(new Row { RowIndex = rowIndex });
				}
				object value = dataParent.Register[i].RegisterValue;
				// A null value writes no cell, but colpointer still advances below, so later
				// values keep their columns.
				if (value != null)
				{
					if (value.GetType() == typeof(string))
					{
						var value1 = new Common.ViewModels.FileShare.TextCell(column[colpointer], value.ToString(), (int)rowIndex);
						rows[(int)rowIndex - 3].Append(value1);
					}
					else if (value.GetType() == typeof(bool))
					{
						string cellvalue = ((bool)value) ? "Yes" : "No";
						var value1 = new Common.ViewModels.FileShare.TextCell(column[colpointer], cellvalue, (int)rowIndex);
						rows[(int)rowIndex - 3].Append(value1);
					}
					else if (value.GetType() == typeof(DateTime))
					{
						var value1 = new Common.ViewModels.FileShare.DateCell(column[colpointer], (DateTime)value, (int)rowIndex);
						rows[(int)rowIndex - 3].Append(value1);
					}
					else if (value.GetType() == typeof(decimal))
					{
						// Decimals and doubles are written with the invariant culture so the
						// decimal separator stays a dot whatever the device culture is.
						var value1 = new Common.ViewModels.FileShare.FormatedNumberCell(column[colpointer], ((decimal)value).ToString(CultureInfo.InvariantCulture), (int)rowIndex);
						rows[(int)rowIndex - 3].Append(value1);
					}
					else if (value.GetType() == typeof(double))
					{
						var value1 = new Common.ViewModels.FileShare.FormatedNumberCell(column[colpointer], ((double)value).ToString(CultureInfo.InvariantCulture), (int)rowIndex);
						rows[(int)rowIndex - 3].Append(value1);
					}
					else
					{
						long value1Int;
						// Any other type is written as a number when its text parses as a long,
						// for example an int 42, and as text otherwise.
						if (long.TryParse(value.ToString(), out value1Int))
						{
							var value1 = new Common.ViewModels.FileShare.NumberCell(column[colpointer], value1Int.ToString(CultureInfo.InvariantCulture), (int)rowIndex);
							rows[(int)rowIndex - 3].Append(value1);
						}
						else
						{
							var value1 = new Common.ViewModels.FileShare.TextCell(column[colpointer], value.ToString(), (int)rowIndex);
							rows[(int)rowIndex - 3].Append(value1);
						}
					}
				}
				int numberOfRows = rows.Count();
				colpointer++;
			}

			// The header row is appended before the data rows so that row 3 precedes rows 4 and
			// later in the sheet; the placeholder rows[0] would repeat row 3 and stays out.
			sheetData.Append(r1);
			foreach (var rw in rows.Skip(1))
			{
				sheetData.Append(rw);
			}

			return sheetData;
		}

		/// <summary>
		/// Creates the xlsx at fileName with one worksheet per parent, named Sheet1, Sheet2 and so
		/// on in list order, and SheetId i + 1.
		/// </summary>
		private void GenerateFile(string fileName, List<CustomRegisterParent> parents)
		{
			using (var spreadSheetDocument = SpreadsheetDocument.Create(fileName, SpreadsheetDocumentType.Workbook))
			{

				var wbp = spreadSheetDocument.AddWorkbookPart();
				// The styles part is created and saved before any sheet is built, because
				// CreateSheetData passes its Stylesheet to every HeaderCell.
				var stylesPart = spreadSheetDocument.WorkbookPart.AddNewPart<WorkbookStylesPart>();

				// After adding a part, we can use it, here we create a Stylesheet using the DocumentFormat.OpenXml.Spreadsheet API.
				new PeldaVex.Common.ViewModels.FileShare.CustomStylesheet().Save(stylesPart);

				Workbook workbook = new Workbook();
				Sheets sheets = new Sheets();

				var fileVersion = new FileVersion() { ApplicationName = "Microsoft Office Excel" };

				//Make sheets for all parents
				for (int i = 0; i < parents.Count; i++)
				{
					var current = parents[i];

					var dataPart = wbp.AddNewPart<WorksheetPart>();
					var worksheet = new Worksheet();

					SheetData sheetData = CreateSheetData(stylesPart, current);

					int numberOfColumns = current.Headers.Count;
					// Every column gets the same width: the longest FullHeader plus 5. Example: a
					// longest header of 12 characters gives a width of 17; with no headers, 5.
					int maxValue = current.Headers.Select(h => h.FullHeader.Length).DefaultIfEmpty().Max() + 5;
					// The relationship id links the Sheet entry in the workbook to this worksheet
					// part.
					string relationshipId = spreadSheetDocument.WorkbookPart.GetIdOfPart(dataPart);

					Columns columns = new Columns();

					for (int c = 0; c < numberOfColumns; c++)
					{
						var column = CreateColumnData((UInt32)(c + 1), (UInt32)(c + 1), maxValue);
						columns.Append(column);
					}
					// The Columns element is appended before SheetData because the worksheet
					// schema requires cols to come before sheetData.
					worksheet.Append(columns);

					//Add sheets to spreadsheet
					string sheetName = "Sheet" + (i + 1);
					var sheet = new Sheet() { Name = sheetName, SheetId = Convert.ToUInt32(i + 1), Id = relationshipId };
					sheets.Append(sheet);

					worksheet.Append(sheetData);
					dataPart.Worksheet = worksheet;
					dataPart.Worksheet.Save();
				}

				workbook.Append(fileVersion);
				workbook.Append(sheets);

				spreadSheetDocument.WorkbookPart.Workbook = workbook;
				spreadSheetDocument.WorkbookPart.Workbook.Save();
				spreadSheetDocument.Close();
			}

		}

		// Generate hash from salt / password 
		private byte[] GetPasswordHash(byte[] password, byte[] salt, UInt32 spinCount)
		{
			// Hashes salt followed by password once, then rehashes spinCount times, each time
			// appending the 4-byte loop counter to the previous hash.
			using (SHA512 sha512 = SHA512.Create())
			{
				byte[] saltPassword = new byte[salt.Length + password.Length];
				Array.Copy(salt, saltPassword, salt.Length);

				Array.Copy(password, 0, saltPassword, salt.Length, password.Length);

				byte[] hash = sha512.ComputeHash(saltPassword);

				saltPassword = new byte[hash.Length + 4];

				for (UInt32 i = 0; i < spinCount; ++i)
				{
					Array.Copy(hash, saltPassword, hash.Length);

					Array.Copy(BitConverter.GetBytes(i), 0, saltPassword, hash.Length, 4);

					hash = sha512.ComputeHash(saltPassword);
				}

				return hash;
			}
		}

		/// <summary>
		/// Builds a column-width entry covering columns startColumnIndex to endColumnIndex;
		/// GenerateFile passes the same index for both, so each entry covers one column.
		/// </summary>
		private static Column CreateColumnData(UInt32 startColumnIndex, UInt32 endColumnIndex, double columnWidth)
		{
			Column column = new Column();
			column.Min = startColumnIndex;
			column.Max = endColumnIndex;
			column.Width = columnWidth;
			column.CustomWidth = true;
			return column;
		}

		private static void passwordProtectExcel(string filename, string password)
		{
			Spire.Xls.Workbook workbook = new Spire.Xls.Workbook();
			//Load a xlsx file
			workbook.LoadFromFile(filename);
			//Encrypt workbook with specified passsord
			workbook.Protect(password);
			//Save workbook to file
			workbook.SaveToFile(filename);
		}

		/// <summary>
		/// Converts every readout of the log entry into a CustomRegisterParent, writes the
		/// workbook, then shares either the xlsx or a password zip of it, depending on Password.
		/// </summary>
		private async Task ExportToExcel(ActivityLogEntryViewModel _logEntry, string password)
		{
			//Set up file flow.
			string xmlfilename = FileShareManager.AppFolder + "/" + _logEntry.SerialNumber + "_" + string.Format("{0:yyyy-MM-dd-HH-mm-ss}", _logEntry.LogDate) + ".xlsx";
			var xlFile = new FileInfo(Path.Combine(FileShareManager.AppFolder, xmlfilename));

			// Creates an empty file at the target path; SpreadsheetDocument.Create in GenerateFile
			// later writes the workbook over it.
			xlFile.Create().Dispose(); //needed to make a temp file

			string filepath = Path.Combine(FileShareManager.AppFolder, xmlfilename);

			//Get all xml paths
			List<string> other = new List<string>();
			foreach (string n in _logEntry.Activity.ReadoutPaths)
			{
				string stringP = n.ToString();
				other.Add(stringP);
			}

			//Convert all xmlFiles to DataSets
			List<CustomRegisterParent> CustomRegisterParentList = new List<CustomRegisterParent>();
			foreach (var item in other)
			{
				var data = xmlToDataset(item);
				CustomRegisterParent customRegisterParent = new CustomRegisterParent();
				// Each readout path gives one parent, and so one worksheet, even when its data set
				// is empty.
				CustomRegisterParentList.Add(customRegisterParent);

				foreach (DataTable table in data.Tables)
				{
					for (int i = 0; i < table.Rows.Count; i++)
					{
						for (int j = 0; j < table.Columns.Count; j++)
						{
							string description = Convert.ToString(table.Columns[j]);
							// Tables are routed by name: SerialNo sets the serial number,
							// RegisterUnit and RegisterInUse collect name/value pairs, and
							// Register feeds both the headers and the flat value list.
							if (table.TableName.Equals("SerialNo"))
							{
								customRegisterParent.SerialNumber = table.Rows[i].ItemArray[j];
							}

							if (table.TableName.Equals("RegisterUnit"))
							{
								customRegisterParent.RegisterUnit.Add(new CustomRegister(description, table.Rows[i].ItemArray[j]));
							}

							if (table.TableName.Equals("RegisterInUse"))
							{
								customRegisterParent.RegisterInUse.Add(new CustomRegister(description, table.Rows[i].ItemArray[j]));
							}

							if (table.TableName.Equals("Register"))
							{
								if (customRegisterParent.Headers.Count == 0)
								{
									customRegisterParent.Headers.Add(new CustomRegister(description, table.Rows[i].ItemArray[j]));
									customRegisterParent.Register.Add(new CustomRegister(description, table.Rows[i].ItemArray[j]));
								}
								else
								{
									// A column name becomes a header only the first time it is
									// seen, so Headers keeps first-seen order while Register keeps
									// every value; the row layout in CreateSheetData depends on
									// each row having the same columns.
									bool headerExist = false;
									foreach (var header in customRegisterParent.Headers)
									{
										if (header.Register.Equals(description))
										{
											headerExist = true;
										}
									}
									if (!headerExist)
									{
										customRegisterParent.Headers.Add(new CustomRegister(description, table.Rows[i].ItemArray[j]));
										headerExist = false;
									}
									customRegisterParent.Register.Add(new CustomRegister(description, table.Rows[i].ItemArray[j]));
								}
							}
						}
					}
				}

				// Update header with fitting unit
				foreach (var item2 in customRegisterParent.Headers)
				{
					// Date and Id keep their raw names; every other header becomes the localized
					// register name, a space and the unit text taken from the matching
					// RegisterUnit value read as a byte.
					if (item2.Register.Equals("Date") || item2.Register.Equals("Id"))
					{
						item2.FullHeader = item2.Register.ToString();
					}
					else
					{
						foreach (var unit in customRegisterParent.RegisterUnit)
						{
							if (unit.Register.Equals(item2.Register))
							{
								item2.FullHeader = Resources.ResourceManager.GetString(unit.Register.ToString(), CultureInfo.CurrentCulture) + " " + clsUtils.UnitsToString((byte)unit.RegisterValue);
							}
						}
					}
				}
			}

			GenerateFile(filepath, CustomRegisterParentList);

			// With Password set, only the zip is shared and the xlsx stays in the app folder.
			if (Password)  // Zip excel file with password
			{
				await tempExcelZip(filepath, password);
				return;
			}

			await m_fileShare.ShareFile(Resources.ShareThis, xmlfilename);
		}

		/// <summary>
		/// Reads a readout file's XML into a new DataSet, inferring the schema from the XML
		/// (XmlReadMode.Auto); only paths ending in .LogView are read.
		/// </summary>
		private DataSet xmlToDataset(string filePath)
		{
			DataSet xmlDS = new DataSet();
			xmlDS.Clear();
			StringReader rdr;
			if (filePath.EndsWith(".LogView"))
			{
				rdr = new StringReader(GetText(filePath));
			}
			else
			{
				rdr = new StringReader("");
			}

			// An empty text (another kind of readout, or a file that could not be read) gives an
			// empty data set.
			bool hasText = rdr.Peek() != -1;
			var xmlReader = XmlReader.Create(rdr);
			DataSet readDS = new DataSet();
			if (hasText)
				readDS.ReadXml(xmlReader, XmlReadMode.Auto);
			// The data read is merged into the data set that is returned.
			xmlDS.Merge(readDS);

			return xmlDS;
		}

		/// <summary>
		/// Returns the file's lines joined again with CRLF after each line, or an empty string if
		/// reading throws.
		/// </summary>
		private static string GetText(string fileName)
		{
			string rtnVal = "";
			try
			{
				StringBuilder sb = new StringBuilder();
				string[] lines = File.ReadAllLines(fileName);

				//this give you one big string dump
				foreach (string s in lines) { sb.Append(s + "\r\n"); }
				rtnVal = sb.ToString();
			}
			catch
			{
			}
			return rtnVal;
		}

		protected override void OnViewAttached(object view, object context)
		{
			// Raises the DisplayName change once the view is attached so the title binding shows
			// "Share File".
			NotifyOfPropertyChange(() => DisplayName);
		}

		public void Back()
		{
			m_navigationService.GoBackAsync(true);
		}

		/// <summary>
		/// _password already backs Password, so both branches keep its current value; the call's
		/// effect is the change notification for the view.
		/// </summary>
		public void PasswordCheck()
		{
			if (Password)
			{
				_password = true;
			}
			else
			{
				_password = false;
			}
			NotifyOfPropertyChange(() => Password);
		}

		/// <summary>
		/// Excel and Zip act as a pair of exclusive choices: checking Excel clears Zip. Nothing
		/// changes when the call comes while Excel is false.
		/// </summary>
		public void ExcelCheck()
		{
			if (Excel)
			{
				_excel = true;
				_zip = false;
				NotifyOfPropertyChange(() => Zip);
				NotifyOfPropertyChange(() => Excel);
			}
		}

		/// <summary>
		/// Mirror of ExcelCheck: checking Zip clears Excel, and nothing changes while Zip is false.
		/// </summary>
		public void ZIPCheck()
		{
			if (Zip)
			{
				_excel = false;
				_zip = true;
				NotifyOfPropertyChange(() => Zip);
				NotifyOfPropertyChange(() => Excel);
			}
		}

		/// <summary>
		/// With Password set, sharing goes ahead only when PasswordValidation returns 1; codes 2
		/// and 3 show a message and stop. Without Password it shares at once.
		/// </summary>
		public async void CheckPasswordMatch()
		{
			if (Password)
			{
				switch (PasswordValidation())
				{
					case 1:
						ShareFile();
						break;
					case 2:
						await _dialogService.ShowMessage("Password", "Doesn't match", "Ok");
						break;
					case 3:
						await _dialogService.ShowMessage("Password", "Password can't be empty", "Ok");
						break;
					default:
						break;
				}
			}
			else
			{
				ShareFile();
			}
		}

		public async void ShareFile()
		{
			bool done = false;
			// Zip is checked first, so when both flags are set the zip path wins. Without Password
			// an empty string is passed as the password.
			if (Zip)		  // Zip the entire xdd
			{
				FileShareManager.SaveData(null, null, ref done, null, null, FileType.Zip, _logEntry, m_fileShare, Password ? _passwordEntry : "");
			}
			else if (Excel)
			{
				await ExportToExcel(_logEntry, Password ? _passwordEntry : "");
			}
			else
			{
				await _dialogService.ShowMessage("Select file", "You need to select which file type to share", "Ok");
			}
		}

		/// <summary>
		/// Zips the given file into Share\&lt;serial number&gt;.zip under local application data,
		/// encrypted with AES-256 and the given password, then shares the zip.
		/// </summary>
		private async Task tempExcelZip(string file, string password)
		{
			try
			{
				// The whole Share folder is deleted and recreated, so nothing earlier in it
				// survives. The zip stays for the share target, which reads it after ShareFile returns.
				string folderDestination = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Share");
				#region Excel
				string ZipPath = Path.Combine(folderDestination, _logEntry.SerialNumber + ".zip");
				if (File.Exists(ZipPath))
				{
					File.Delete(ZipPath);
				}
				if (Directory.Exists(folderDestination))
				{
					Directory.Delete(folderDestination, true);
				}
				if (!Directory.Exists(folderDestination))
				{
					Directory.CreateDirectory(folderDestination);
				}

				// Entry names are encoded with code page 1252, and the empty directory argument
				// puts the file at the root of the archive.
				using (var zip = new ZipFile(Encoding.GetEncoding(1252)))
				{
					zip.Password = password;
					zip.Encryption = EncryptionAlgorithm.WinZipAes256;
					zip.AddFile(file, "");
					zip.Save(ZipPath);
				}
				await m_fileShare.ShareFile(Resources.ShareThis, ZipPath);
				#endregion
			}
			catch (Exception ex) { }
		}

		private INavigationService m_navigationService;

		public string PasswordEntry
		{
			get => _passwordEntry;

			set
			{
				Set(ref _passwordEntry, value);
			}
		}

		public string PasswordVerifyEntry
		{
			get => _passwordVerifyEntry;

			set
			{
				Set(ref _passwordVerifyEntry, value);
			}
		}

		/// <summary>
		/// Returns 1 when both entries are non-empty and equal (a case-sensitive comparison), 2
		/// when both are non-empty but differ, and 3 when both are null or either is empty.
		/// Example: "abc" and "ABC" give 2; "abc" and null give 3.
		/// </summary>
		public int PasswordValidation()
		{
			//1 all checks out
			//2 not match
			//3 not filled in
			if (_passwordEntry == null && _passwordVerifyEntry == null)
			{
				return 3;
			}
			else if (!string.IsNullOrEmpty(_passwordEntry) && !string.IsNullOrEmpty(_passwordVerifyEntry))
			{
				if (_passwordEntry.Equals(_passwordVerifyEntry))
				{
					return 1;
				}
				else
				{
					return 2;
				}
			}
			else
			{
				return 3;
			}
		}

		public bool Excel
		{
			get => _excel;

			set
			{
				Set(ref _excel, value);
			}
		}

		public bool Zip
		{
			get => _zip;

			set
			{
				Set(ref _zip, value);
			}
		}

		public bool Xml
		{
			get => _xml;
			set
			{
				Set(ref _xml, value);
				// Turning Xml on turns Password off.
				if (value)
				{
					Password = false;
					NotifyOfPropertyChange(() => Password);
				}
			}
		}

		public bool CanXml { get; }

		public bool Password
		{
			get => _password;

			set
			{
				Set(ref _password, value);
			}
		}

		private ActivityLogEntryViewModel _logEntry;
	}
}
