/*
 * Writes .xlsx workbooks from DataView rows with the Open XML SDK, either to a caller-given path
 * or to a fixed file under local application data that is then handed to IShareFiles. Each
 * SaveExcelFile overload creates the package, saves a CustomStylesheet into a styles part, builds
 * rows through its matching CreateSheetData overload, sets column widths from the header texts and
 * names the single sheet after the serial number. One CreateSheetData variant picks columns from
 * boolean flags in the first row of a selection view. The other writes start and last-update times
 * above all table columns except the first. Both convert each value by its runtime type into a
 * text, date or number cell. ExcelStructure is a plain pair of string lists.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Metertool.Localization;
using PeldaVex.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using Color = System.Drawing.Color;
using System.Globalization;
using System.IO;
using System.Linq;

namespace PeldaVex.Common.ViewModels.FileShare
{



    public class ExcelHelper
    {

        IShareFiles m_fileShare;


        /// <summary>
        /// Returns without doing anything.
        /// </summary>
        public static void ExportDataGridToExcel(System.Data.DataView ItemsSource, System.Data.DataView ItemsSelection, string SerialNo, string CustomerNo, List<string> HeaderList, string Password)
        {
        }


        /// <summary>
        /// Writes ItemsSource to fileName, keeping only the columns flagged in ItemsSelection.
        /// HeaderList must be non-empty because Max below throws on an empty sequence, and SerialNo
        /// must not be null because Replace is called on it.
        /// </summary>
        public static void SaveExcelFile(DataView ItemsSource, DataView ItemsSelection, string fileName, string SerialNo, string CustomerNo, List<string> HeaderList)
        {
            // With no source view the method returns before SpreadsheetDocument.Create runs, so no
            // file is created at fileName.
            if (ItemsSource == null) { return; }

            // Create a spreadsheet document by supplying the filepath.
            // By default, AutoSave = true, Editable = true, and Type = xlsx.
            using (SpreadsheetDocument spreadsheetDocument = SpreadsheetDocument.Create(fileName, SpreadsheetDocumentType.Workbook))
            {
                // Add a WorkbookPart to the document
                WorkbookPart workbookpart;
                workbookpart = spreadsheetDocument.AddWorkbookPart();

                WorksheetPart worksheetPart = workbookpart.AddNewPart<WorksheetPart>(); // for the workbook

                // The stylesheet is saved into wbsp here, ahead of CreateSheetData, which passes
                // wbsp.Stylesheet to every HeaderCell it builds.
                WorkbookStylesPart wbsp = spreadsheetDocument.WorkbookPart.AddNewPart<WorkbookStylesPart>();

                //Indicate that we are creating the stylesheet and specify the part to create the stylesheet within
                CustomStylesheet stylesheet = new CustomStylesheet();

                //After creating the stylesheet pass it back through the part to finish the registration
                stylesheet.Save(wbsp);

                // The Sheet element added below refers to the worksheet part only through this
                // relationship id, so the id must come from the same part that later receives the
                // Worksheet.
                string relationshipId = workbookpart.GetIdOfPart(worksheetPart);

                // Append a new worksheet and associate it with the workbook.
                Workbook workbook = new Workbook();
                FileVersion fileVersion = new FileVersion { ApplicationName = "Microsoft Office Excel" };


                SheetData sheetData = CreateSheetData(ItemsSource, ItemsSelection, SerialNo, CustomerNo, HeaderList, wbsp);

                Worksheet worksheet = new Worksheet();
                var cellCount = HeaderList.Count;
                // All columns get one width: the longest header text plus 5 characters, e.g.
                // headers "Date" and "Temperature" give 11 + 5 = 16.
                int longestCell = HeaderList.Max(h => h.Length) + 5;

                Columns columns = new Columns();
                for(var i = 0; i < cellCount; i++)
                {
                    // Column i spans from i+1 to cellCount+1, so the ranges overlap. For example,
                    // 3 headers give 1–4, 2–4 and 3–4, all with the same width.
                    var columnData = CreateColumnData((uint)i + 1, (uint)cellCount + 1, longestCell);
                    columns.Append(columnData);
                }
                worksheet.Append(columns);



                Sheets sheets = new Sheets();
                // The sheet name is the serial number with every space removed, e.g. "SN 12 34"
                // becomes "SN1234". An empty result falls back to "Sheet1".
                var sheetName = SerialNo;
                sheetName = sheetName.Replace(" ", "");
                if(sheetName == "")
                {
                    sheetName = "Sheet1";
                }
                // The workbook holds one sheet, so SheetId is fixed at 1.
                Sheet sheet = new Sheet() { Name = sheetName, SheetId = 1, Id = relationshipId };
                sheets.Append(sheet);


                // FileVersion is appended before Sheets to follow the element order of the
                // workbook schema.
                workbook.Append(fileVersion);
                workbook.Append(sheets);



                worksheet.Append(sheetData);

                // Manipulate the new worksheet part containing the Worksheet    
                worksheetPart.Worksheet = worksheet;

                // Save the new worksheet.
                worksheetPart.Worksheet.Save();

                // The workbook is attached and saved after the worksheet part is saved. The using
                // block disposes the document even if a step throws.
                spreadsheetDocument.WorkbookPart.Workbook = workbook;
                spreadsheetDocument.WorkbookPart.Workbook.Save();
                // Close the document.
                spreadsheetDocument.Close();
            }
        }





        /// <summary>
        /// Lays out row 1 as a label plus serial or customer number, leaves row 2 empty, puts
        /// column headers in row 3 and data from row 4. Both views must be non-null, otherwise an
        /// empty SheetData is returned.
        /// </summary>
        private static SheetData CreateSheetData(DataView ItemsSource, DataView ItemsSelection, string SerialNo, string CustomerNo, List<string> HeaderList, WorkbookStylesPart stylesPart)
        {
            // constructing header

            SheetData sheetData = new SheetData();
            if (ItemsSource != null)
            {
                if (ItemsSelection != null)
                {
                    // The 26 capital letters A–Z, reused to build two-letter column names.
                    var lChar = new List<char>(Enumerable.Range('A', 'Z' - 'A' + 1).Select(i => (char)i).ToArray());
                    var headerCells = new List<string>();
                    foreach (var ch in lChar)
                    {
                        headerCells.Add(ch.ToString());
                    }

                    foreach (var ch in lChar)
                    {
                        headerCells.Add("A" + ch.ToString());
                    }
                    foreach (var ch in lChar)
                    {
                        headerCells.Add("B" + ch.ToString());
                    }
                    foreach (var ch in lChar)
                    {
                        headerCells.Add("C" + ch.ToString());
                    }
                    foreach (var ch in lChar)
                    {
                        headerCells.Add("D" + ch.ToString());
                    }
                    foreach (var ch in lChar)
                    {
                        headerCells.Add("E" + ch.ToString());
                    }
                    foreach (var ch in lChar)
                    {
                        headerCells.Add("F" + ch.ToString());
                    }
                    foreach (var ch in lChar)
                    {
                        headerCells.Add("G" + ch.ToString());
                    }
                    foreach (var ch in lChar)
                    {
                        headerCells.Add("H" + ch.ToString());
                    }
                    foreach (var ch in lChar)
                    {
                        headerCells.Add("I" + ch.ToString());
                    }
                    foreach (var ch in lChar)
                    {
                        headerCells.Add("J" + ch.ToString());
                    }
                    foreach (var ch in lChar)
                    {
                        headerCells.Add("K" + ch.ToString());
                    }
                    foreach (var ch in lChar)
                    {
                        headerCells.Add("L" + ch.ToString());
                    }


                    // headerCells holds 26 + 12 × 26 = 338 letters from A to LZ, and the first
                    // HeaderList.Count of them are kept. GetRange throws if HeaderList has more
                    // than 338 entries. Output column j is written under headerCell[j], so
                    // HeaderList.Count must exceed the number of selected columns.
                    var headerCell = headerCells.GetRange(0, HeaderList.Count);

                    //create header row
                    Row headerRow = new Row();
                    uint x = 1u;
                    headerRow.RowIndex = x;

                    // A non-empty serial number labels row 1 with the localized serial-number
                    // text; otherwise the customer number is shown under its own label. The value
                    // cell has no cell reference and simply follows the label in the row.
                    if(SerialNo != "")
                    {
                        var headerText = new HeaderCell(headerCell[0], Resources.SerialNumber, (int)x, stylesPart.Stylesheet, Color.LightGray, 12, true);
                        headerRow.Append(headerText);
                        Cell serialNumber = new Cell
                        {
                            CellValue = new CellValue(SerialNo)
                        };
                        headerRow.Append(serialNumber);
                    }
                    else
                    {
                        var headerText = new HeaderCell(headerCell[0], Resources.CustomerNo, (int)x, stylesPart.Stylesheet, Color.LightGray, 12, true);
                        headerRow.Append(headerText);
                        Cell serialNumber = new Cell
                        {
                            CellValue = new CellValue(CustomerNo)
                        };
                        headerRow.Append(serialNumber);
                    }

                    sheetData.Append(headerRow);

                    var headerRow2 = new Row();
                    // Headers go in row 3 and each data row increments x first, so data starts at
                    // row 4.
                    x = 3u;
                    headerRow2.RowIndex = x;
                    List<string> columnNames = new List<string>();
                    // The "Date" column of ItemsSource is always the first output column and is
                    // labelled HeaderList[1], placed in column A.
                    columnNames.Add("Date");

                    // h is the HeaderList index used for the next selected column's label. It
                    // grows by one for each selection column whose name exists in ItemsSource,
                    // since the DataRowView indexer returns DBNull rather than null for an empty
                    // value.
                    var h = 1;
                    var headerText1 = new HeaderCell(headerCell[0], HeaderList[h], (int)x, stylesPart.Stylesheet, Color.LightGray, 12, true);
                    headerRow2.Append(headerText1);
                    var cellIndex = 1;
                    foreach (DataColumn column in ItemsSelection.Table.Columns)
                    {
                        try
                        {
                            // this is an easier workaround to selecting rows
                            if (ItemsSource[0][column.ToString()] != null)
                            {
                                h++;
                            }
                        }
                        catch (Exception e)
                        {

                        }

                        // Row 0 of ItemsSelection must hold a non-null bool for every column; a
                        // DBNull value fails this cast outside the try. Example: selection columns
                        // Date, Temp, Hum, all present in ItemsSource, with only Temp true. Date
                        // raises h to 2, and Temp raises it to 3 and gets header B3 =
                        // HeaderList[3]. columnNames ends as Date, Temp.
                        if ((Boolean)ItemsSelection[0][column.ToString()] == true)
                        {
                            columnNames.Add(column.ToString());
                            var headerText = new HeaderCell(headerCell[cellIndex], HeaderList[h], (int)x, stylesPart.Stylesheet, Color.LightGray, 12, true);
                            headerRow2.Append(headerText);
                            cellIndex += 1;
                        }
                    }
                    sheetData.Append(headerRow2);

                    // One sheet row per view row, in the view's current sort and filter order.
                    for (var i = 0; i < ItemsSource.Count; i++)
                    {
                        x += 1;
                        Row row = new Row
                        {
                            RowIndex = x
                        };

                        // columnNames[j] goes to letter headerCell[j], so data cells line up with
                        // the header row above.
                        for (var j = 0; j < columnNames.Count; j++)
                        {
                            // An empty database value comes back as DBNull. That is not null, so
                            // it reaches the final branch: its ToString is "", TryParse fails, and
                            // an empty TextCell is written.
                            var item = ItemsSource[i][columnNames[j]];
                            if (item != null)
                            {
                                // Types are compared exactly, so int, float and similar types fall
                                // to the last branch. For example, int 42 becomes NumberCell "42",
                                // while float 1.5 fails long.TryParse and is written as text.
                                if (item.GetType() == typeof(String))
                                {
                                    var cell = new TextCell(headerCell[j], item.ToString(), (int)x);
                                    row.Append(cell);
                                }
                                else if (item.GetType() == typeof(Boolean))
                                {
                                    // Booleans are written as the localized Yes/No strings, not as
                                    // Excel booleans.
                                    var bol = (bool)item ? Resources.Yes : Resources.No;
                                    var cell = new TextCell(headerCell[j], bol, (int)x);
                                    row.Append(cell);
                                }
                                else if (item.GetType() == typeof(DateTime))
                                {

                                    // add cell style for the date
                                    var cell = new DateCell(headerCell[j], (DateTime)item, (int)x);
                                    row.Append(cell);
                                }
                                else if (item.GetType() == typeof(decimal))
                                {
                                    // Invariant culture keeps "." as the decimal separator
                                    // whatever the thread culture, e.g. 3.5 is written "3.5" and
                                    // never "3,5".
                                    var cell = new FormatedNumberCell(headerCell[j], ((decimal)item).ToString(CultureInfo.InvariantCulture), (int)x);
                                    row.Append(cell);
                                }
                                else if (item.GetType() == typeof(double))
                                {
                                    var cell = new FormatedNumberCell(headerCell[j], ((double)item).ToString(CultureInfo.InvariantCulture), (int)x);
                                    row.Append(cell);
                                }

                                else
                                {
                                    //try parsing the value to long, if not just parse to text
                                    long num;
                                    // Both item.ToString and long.TryParse use the current
                                    // culture. Any value whose text is a plain integer, such as a
                                    // long or short, becomes a number cell.
                                    if (long.TryParse(item.ToString(), out num))
                                    {
                                        var cell = new NumberCell(headerCell[j], num.ToString(CultureInfo.InvariantCulture), (int)x);
                                        row.Append(cell);
                                    }
                                    else
                                    {
                                        var cell = new TextCell(headerCell[j], item.ToString(), (int)x);
                                        row.Append(cell);
                                    }
                                }


                            }

                        }
                        sheetData.Append(row);
                    }
                }
            }
            return sheetData;
        }

        /// <summary>
        /// Builds one column-width rule over the inclusive 1-based range Min..Max. CustomWidth is
        /// set so the given width, in character units, is applied instead of the default.
        /// </summary>
        static Column CreateColumnData(UInt32 startColumnIndex, UInt32 endColumnIndex, double columnWidth)
        {
            Column column;
            column = new Column
            {
                Min = startColumnIndex,
                Max = endColumnIndex,
                Width = columnWidth,
                CustomWidth = true
            };
            return column;
        }




        /// <summary>
        /// Clears any earlier export: test.xlsx in local application data is deleted, and the
        /// "Share" folder there is removed with all its contents and recreated. The workbook is
        /// then written to test.xlsx, which sits beside that folder, not inside it.
        /// </summary>
        public static void ExportDataGridToExcel(DataView itemsSource, string SerialNo, string CustomerNo, DateTime StartTime, DateTime LastUpdateTime, List<string> hList, string Password, IShareFiles shareFiles)
        {
            string basePath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Share");
            string basePath2 = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "test.xlsx");

            //Delete all files from the Directory

            if (File.Exists(basePath2))
            {
                File.Delete(basePath2);
            }
            if (Directory.Exists(basePath))
            {
                Directory.Delete(basePath, true);
            }

            if (!Directory.Exists(basePath))
            {
                Directory.CreateDirectory(basePath);
            }

            Directory.Exists(basePath);
            // Creates an empty test.xlsx and disposes the returned stream at once, so no open
            // handle is left when SaveExcelFile opens the same path.
            File.Create(basePath2).Dispose();
            File.Exists(basePath2);
            SaveExcelFile(shareFiles, itemsSource, basePath2, SerialNo, CustomerNo, StartTime, LastUpdateTime, hList);
            
        }

        /// <summary>
        /// Writes every column of ItemsSource except the first, with start and last-update times
        /// above the headers, then passes the finished file to shareFiles. hList must be non-empty
        /// and SerialNo non-null for the Max and Replace calls below.
        /// </summary>
        public static void SaveExcelFile(IShareFiles shareFiles, DataView ItemsSource, string fileName, string SerialNo, string CustomerNo, DateTime StartTime, DateTime LastUpdateTime, List<string> hList)
        {
            if (ItemsSource == null) { return; }

            // Create a spreadsheet document by supplying the filepath.
            // By default, AutoSave = true, Editable = true, and Type = xlsx.
            using (SpreadsheetDocument spreadsheetDocument = SpreadsheetDocument.Create(fileName, SpreadsheetDocumentType.Workbook))
            {
                // Add a WorkbookPart to the document
                WorkbookPart workbookpart;
                workbookpart = spreadsheetDocument.AddWorkbookPart();

                WorksheetPart worksheetPart = workbookpart.AddNewPart<WorksheetPart>(); // for the workbook

                WorkbookStylesPart wbsp = spreadsheetDocument.WorkbookPart.AddNewPart<WorkbookStylesPart>();

                //Indicate that we are creating the stylesheet and specify the part to create the stylesheet within
                CustomStylesheet stylesheet = new CustomStylesheet();

                //After creating the stylesheet pass it back through the part to finish the registration
                stylesheet.Save(wbsp);

                string relationshipId = workbookpart.GetIdOfPart(worksheetPart);

                // Append a new worksheet and associate it with the workbook.
                Workbook workbook = new Workbook();
                FileVersion fileVersion = new FileVersion { ApplicationName = "Microsoft Office Excel" };


                // Calls the timed CreateSheetData overload, which writes the two DateTime values
                // into rows 2 and 3.
                SheetData sheetData = CreateSheetData(ItemsSource, SerialNo, CustomerNo, StartTime, LastUpdateTime, hList, wbsp);

                Worksheet worksheet = new Worksheet();
                var cellCount = hList.Count;
                // Same width rule as the selection overload: longest hList entry plus 5
                // characters, applied to every column.
                int longestCell = hList.Max(h => h.Length) + 5;

                Columns columns = new Columns();
                for (var i = 0; i < cellCount; i++)
                {
                    var columnData = CreateColumnData((uint)i + 1, (uint)cellCount + 1, longestCell);
                    columns.Append(columnData);
                }
                worksheet.Append(columns);



                Sheets sheets = new Sheets();
                var sheetName = SerialNo;
                sheetName = sheetName.Replace(" ", "");
                if (sheetName == "")
                {
                    sheetName = "Sheet1";
                }
                Sheet sheet = new Sheet() { Name = sheetName, SheetId = 1, Id = relationshipId };
                sheets.Append(sheet);


                workbook.Append(fileVersion);
                workbook.Append(sheets);



                worksheet.Append(sheetData);

                // Manipulate the new worksheet part containing the Worksheet    
                worksheetPart.Worksheet = worksheet;

                // Save the new worksheet.
                worksheetPart.Worksheet.Save();

                spreadsheetDocument.WorkbookPart.Workbook = workbook;
                spreadsheetDocument.WorkbookPart.Workbook.Save();
                // Close the document.
                spreadsheetDocument.Close();

                // Sharing happens after Close, so the file on disk is complete when ShareFile
                // receives its path, together with the localized share title.
                shareFiles.ShareFile(Resources.ShareThis, fileName);
            }
        }

        /// <summary>
        /// Lays out row 1 as a serial or customer number, rows 2 and 3 as labelled dates in column
        /// B, leaves row 4 empty, puts headers in row 5 and data from row 6. Returns an empty
        /// SheetData for a null view.
        /// </summary>
        private static SheetData CreateSheetData(DataView ItemsSource, string SerialNo, string CustomerNo, DateTime StartTime, DateTime LastUpdateTime, List<string> hList, WorkbookStylesPart stylesPart)
        {
            // constructing header

            SheetData sheetData = new SheetData();
            if (ItemsSource != null)
            {
                var lChar = new List<char>(Enumerable.Range('A', 'Z' - 'A' + 1).Select(i => (char)i).ToArray());
                var headerCells = new List<string>();
                foreach (var ch in lChar)
                {
                    headerCells.Add(ch.ToString());
                }

                foreach (var ch in lChar)
                {
                    headerCells.Add("A" + ch.ToString());
                }
                foreach (var ch in lChar)
                {
                    headerCells.Add("B" + ch.ToString());
                }
                foreach (var ch in lChar)
                {
                    headerCells.Add("C" + ch.ToString());
                }
                foreach (var ch in lChar)
                {
                    headerCells.Add("D" + ch.ToString());
                }

                // Only 26 × 6 = 156 letters (A to DZ) exist here, so hList may hold at most 156
                // entries. Header placement below also needs hList.Count to be at least the
                // table's column count.
                var headerCell = headerCells.GetRange(0, hList.Count);
                //create header row
                Row headerRow = new Row();
                uint x = 1u;
                headerRow.RowIndex = x;

                if (SerialNo != "")
                {
                    var headerText = new HeaderCell(headerCell[0], Resources.SerialNumber, (int)x, stylesPart.Stylesheet, Color.LightGray, 12, true);
                    headerRow.Append(headerText);
                    Cell serialNumber = new Cell
                    {
                        CellValue = new CellValue(SerialNo)
                    };
                    headerRow.Append(serialNumber);
                }
                else
                {
                    var headerText = new HeaderCell(headerCell[0], Resources.CustomerNo, (int)x, stylesPart.Stylesheet, Color.LightGray, 12, true);
                    headerRow.Append(headerText);
                    Cell serialNumber = new Cell
                    {
                        CellValue = new CellValue(CustomerNo)
                    };
                    headerRow.Append(serialNumber);
                }
                sheetData.Append(headerRow);


                var headerRow2 = new Row();
                x = 2u;
                headerRow2.RowIndex = x;

                var headerText2 = new HeaderCell(headerCell[0], Resources.StartTime, (int)x, stylesPart.Stylesheet, Color.LightGray, 12, true);
                headerRow2.Append(headerText2);
                // DateCell places the start time in B2, next to its label in A2.
                var startTimeCell = new DateCell(headerCell[1], StartTime, (int)x);
                headerRow2.Append(startTimeCell);
                sheetData.Append(headerRow2);

                var headerRow3 = new Row();
                x = 3u;
                headerRow3.RowIndex = x;

                var headerText3 = new HeaderCell(headerCell[0], Resources.StartTime, (int)x, stylesPart.Stylesheet, Color.LightGray, 12, true);
                headerRow3.Append(headerText3);
                var LastUpdatedCell = new DateCell(headerCell[1], LastUpdateTime, (int)x);
                headerRow3.Append(LastUpdatedCell);
                sheetData.Append(headerRow3);


                var headerRow5 = new Row();
                x = 5u;
                headerRow5.RowIndex = x;
                List<string> columnNames = new List<string>();

                // count skips table column 0 entirely. Column k (k ≥ 1) goes to letter k−1 with
                // label hList[k]. Example: columns Id, Date, Temp with hList [any, "Date", "Temp"]
                // give A5 "Date" and B5 "Temp"; Id is not exported, and hList[0] never appears.
                int count = 0;
                foreach (DataColumn column in ItemsSource.Table.Columns)
                {
                    // create excel columns
                    if (count > 0)
                    {

                        columnNames.Add(column.ToString());
                        var headerText = new HeaderCell(headerCell[count - 1], hList[count], (int)x, stylesPart.Stylesheet, Color.LightGray, 12, true);
                        headerRow5.Append(headerText);
                    }
                    count++;
                }

                sheetData.Append(headerRow5);

                // Data rows start at row 6 because x is 5 after the header row and is incremented
                // before each row.
                for (var i = 0; i < ItemsSource.Count; i++)
                {
                    x += 1;
                    Row row = new Row
                    {
                        RowIndex = x
                    };

                    // The j-th exported column uses letter headerCell[j], matching the header
                    // placement of column j+1 above.
                    for (var j = 0; j < columnNames.Count; j++)
                    {
                        var item = ItemsSource[i][columnNames[j]];
                        if (item != null)
                        {
                            // Same exact-type dispatch as the selection variant: strings as text,
                            // booleans as localized Yes/No, DateTime as date cells, decimal/double
                            // as invariant-culture numbers, anything else as a long or as text.
                            if (item.GetType() == typeof(String))
                            {
                                var cell = new TextCell(headerCell[j], item.ToString(), (int)x);
                                row.Append(cell);
                            }
                            else if (item.GetType() == typeof(Boolean))
                            {
                                var bol = (bool)item ? Resources.Yes : Resources.No;
                                var cell = new TextCell(headerCell[j], bol, (int)x);
                                row.Append(cell);
                            }
                            else if (item.GetType() == typeof(DateTime))
                            {

                                // add cell style for the date
                                var cell = new DateCell(headerCell[j], (DateTime)item, (int)x);
                                row.Append(cell);
                            }
                            else if (item.GetType() == typeof(decimal))
                            {
                                var cell = new FormatedNumberCell(headerCell[j], ((decimal)item).ToString(CultureInfo.InvariantCulture), (int)x);
                                row.Append(cell);
                            }
                            else if (item.GetType() == typeof(double))
                            {
                                var cell = new FormatedNumberCell(headerCell[j], ((double)item).ToString(CultureInfo.InvariantCulture), (int)x);
                                row.Append(cell);
                            }

                            else
                            {
                                //try parsing the value to long, if not just parse to text
                                long num;
                                // DBNull and other non-numeric values fail here and are written as
                                // text cells, DBNull as an empty string.
                                if (long.TryParse(item.ToString(), out num))
                                {
                                    var cell = new NumberCell(headerCell[j], num.ToString(CultureInfo.InvariantCulture), (int)x);
                                    row.Append(cell);
                                }
                                else
                                {
                                    var cell = new TextCell(headerCell[j], item.ToString(), (int)x);
                                    row.Append(cell);
                                }
                            }
                        }
                    }
                    sheetData.Append(row);
                }
            }
            return sheetData;
        }
    }




    /// <summary>
    /// Pairs a list of header texts with a list of values. Both lists start empty, so callers can
    /// add to them without a null check.
    /// </summary>
    public class ExcelStructure
    {
        public List<string> Headers { get; set; } = new List<string>();

        public List<string> Values { get; set; } = new List<string>();
    }

}
