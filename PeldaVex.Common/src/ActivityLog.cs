/*
 * Buffers the entries of one meter session in memory and writes them as files under the local
 * application data folder. SetupLog must run first to set the folder name, take the settings class
 * name as a subfolder and create the entry list. StartLog then begins a new Activity and clears
 * the list, SaveActivity appends entries, and EndLog or EndConfigurationLog writes one file per
 * entry plus a JSON index of the Activity. GetActivities reads the JSON indexes back, the two Load
 * methods reopen entry files by parsing their names, and Delete removes an activity's files.
 */
using PeldaVex.Interfaces;

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml;

namespace PeldaVex.Common
{
	public class ActivityLog
	{
		#region Fields

		private string _logPath;
		private string _logHeader;
		/// <summary>
		/// Each buffered entry becomes one file when the log is ended; the list is created by
		/// SetupLog, so StartLog or SaveActivity before SetupLog throw a NullReferenceException.
		/// </summary>
		private List<(string Name, string Type, DateTime Date, string Activity)> _logBody; //(Name, Type, Date, Activity)
		private DateTime _activityDate;
		/// <summary>
		/// Runtime class name of the settings object, such as LogView or ConfigView, used as a
		/// folder level so each kind of log is stored and listed apart.
		/// </summary>
		private string _logType;

		/// <summary>
		/// Null until the first StartLog; the End methods return without writing while it is null.
		/// </summary>
		private Activity _currentActivity;

		private readonly ITrackEvents _eventService;

		#endregion

		#region Constructors

		public ActivityLog(ITrackEvents eventService)
		{
			_eventService = eventService;
		}

		#endregion

		#region Methods

		public void SetupLog(IActivityLogSettings activityLogSettings)
		{
			// Leading and trailing slashes are stripped because Path.Combine drops every earlier
			// part when a later part is rooted, so "/logs/" becomes "logs".
			_logPath = activityLogSettings.Path.Trim('/');
			_logType = activityLogSettings.GetType().Name;
			_logBody = new List<(string, string, DateTime, string)>();
		}

		public void ChangePath(string newPath)
		{
			// Unlike SetupLog, the new path is stored without trimming slashes.
			_logPath = newPath;
		}

		/// <summary>
		/// Each StartLog overload replaces the current activity and clears the buffer, so entries
		/// saved but not yet ended are discarded; ActivityDate names both the day folder and the
		/// JSON index.
		/// </summary>
		public void StartLog(string meterName, string meterIcon, string serialNumber)
		{
			_logHeader = $"{meterName} {meterIcon} {serialNumber}";
			_activityDate = DateTime.Now;
			_currentActivity = new Activity
			{
				MeterName     = meterName,
				MeterIcon     = meterIcon,
				ActivityDate  = DateTime.Now,
				SerialNumber = serialNumber
			};
			_logBody.Clear();
		}

		public void StartLog(string meterName, string meterIcon, string serialNumber, ushort meterType)
		{
			_logHeader = $"{meterName} {meterIcon} {serialNumber}";
			_activityDate = DateTime.Now;
			_currentActivity = new Activity
			{
				MeterName     = meterName,
				MeterIcon     = meterIcon,
				ActivityDate  = DateTime.Now,
				SerialNumber  = serialNumber,
				MeterType     = meterType
			};
			_logBody.Clear();
		}

		public void StartLog(string meterName, string meterIcon, string serialNumber, ushort meterType, string firmware, string crc)
		{
			_logHeader = $"{meterName} {meterIcon} {serialNumber}";
			_activityDate = DateTime.Now;
			_currentActivity = new Activity
			{
				MeterName     = meterName,
				MeterIcon     = meterIcon,
				ActivityDate  = DateTime.Now,
				SerialNumber  = serialNumber,
				MeterType     = meterType,
				MeterFirmware = firmware,
				Crc = crc
			};
			_logBody.Clear();
		}

		public void SaveActivity(string logName, string logType, DateTime logDate, string activity)
		{
			// The text is stored unchanged and written verbatim by the End methods.
			_logBody.Add((logName, logType, logDate, activity));
		}

		public void SaveActivity(string logName, string logType, DateTime logDate, DataSet ds)
		{
			// Register columns flagged as unused are removed from a copy before serializing, so
			// the caller's DataSet keeps all its columns.
			RemoveNotUsed(ds, out var guiDS);

			var sw = new StringWriter();
			// The schema is embedded so LoadLogEntries can rebuild the tables with their column
			// types.
			guiDS.WriteXml(sw, XmlWriteMode.WriteSchema);
			var result = sw.ToString();

			_logBody.Add((logName, logType, logDate, result));
		}

		public void EndLog()
		{
			try
			{
				if (_currentActivity == null) return;

				// Target folder is LocalApplicationData/_logPath/_logType/SerialNumber/yyyy-MM-dd,
				// using the day on which StartLog ran, not the day EndLog runs.
				if (!Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _logPath,
				                                   _logType,
				                                   _currentActivity.SerialNumber, _currentActivity.ActivityDate.ToString("yyyy-MM-dd"))))
				{
					Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
					                                       _logPath, _logType,
					                                       _currentActivity.SerialNumber, _currentActivity.ActivityDate.ToString("yyyy-MM-dd")));
				}

				// Entry "Readout", type "Hourly" logged at 14:05:09 is written as
				// Readout_Hourly_14-05-09.LogView; two entries with equal name, type and second
				// overwrite the same file. The buffer is not cleared, so a second EndLog writes
				// the files again and adds their paths again.
				foreach (var (logName, logType, logDate, activity) in _logBody)
				{
					var fin = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _logPath, _logType,
					                       _currentActivity.SerialNumber, 
					                       _currentActivity.ActivityDate.ToString("yyyy-MM-dd"), $"{logName}_{logType}_{logDate:HH-mm-ss}.LogView");
					File.WriteAllText(fin, activity);
					// Full paths are recorded so the Load methods and Delete can find the files
					// without rebuilding their names.
					_currentActivity.ReadoutPaths.Add(fin);
				}

				// The JSON index sits one level above the serial folder and is named from
				// ActivityDate in yyyy-MM-dd-H-m-s format (hour, minute and second not
				// zero-padded) followed by the serial number.
				var settings = JsonSerializer.Serialize(_currentActivity);
				File.WriteAllText(
				                  Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _logPath, _logType,
				                               $"{_currentActivity.ActivityDate:yyyy-MM-dd-H-m-s}.{_currentActivity.SerialNumber}.json"),
				                  settings);
			}
			catch (Exception e)
			{
				// Failures are reported rather than thrown; files already written before the
				// failure remain on disk.
				_eventService.TrackError(e);
			}
		}

		/// <summary>
		/// Same steps as EndLog, except that entry files get the .ConfigView extension read by
		/// LoadConfigurationLogEntries.
		/// </summary>
		public void EndConfigurationLog()
		{
			try
			{
				if (_currentActivity == null) return;

				if (!Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _logPath,
				                                   _logType,
				                                   _currentActivity.SerialNumber, _currentActivity.ActivityDate.ToString("yyyy-MM-dd"))))
				{
					Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
					                                       _logPath, _logType,
					                                       _currentActivity.SerialNumber, _currentActivity.ActivityDate.ToString("yyyy-MM-dd")));
				}

				foreach (var (logName, logType, logDate, activity) in _logBody)
				{
					var fin = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _logPath, _logType,
					                       _currentActivity.SerialNumber, 
					                       _currentActivity.ActivityDate.ToString("yyyy-MM-dd"), $"{logName}_{logType}_{logDate:HH-mm-ss}.ConfigView");
					File.WriteAllText(fin, activity);
					_currentActivity.ReadoutPaths.Add(fin);
				}

				var settings = JsonSerializer.Serialize(_currentActivity);
				File.WriteAllText(
				                  Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _logPath, _logType,
				                               $"{_currentActivity.ActivityDate:yyyy-MM-dd-H-m-s}.{_currentActivity.SerialNumber}.json"),
				                  settings);
			}
			catch (Exception e)
			{
				_eventService.TrackError(e);
			}
		}

		/// <summary>
		/// Reads back files written by EndLog; the name must look like name_type_HH-mm-ss.LogView
		/// or indexing fails.
		/// </summary>
		public IEnumerable<(string Name, string Type, DateTime Date, DataSet Data)> LoadLogEntries(Activity entry)
		{
			var result = new List<(string Name, string Type, DateTime Date, DataSet Data)>();

			//Read EndReadoutFiles
			foreach (var logFile in entry.ReadoutPaths)
			{
				var info = new FileInfo(logFile);

				// ReadXml in Auto mode applies the schema that SaveActivity embedded in the file.
				XmlReader xmlreader = XmlReader.Create(new StringReader(File.ReadAllText(logFile)));
				DataSet ds = new DataSet();
				ds.ReadXml(xmlreader, XmlReadMode.Auto);

				// A logName or logType containing '_' shifts the parts, so the wrong pieces become
				// Name and Type or ParseExact throws.
				var fileNameParts = info.Name.Replace(".LogView", "").Split('_');

				// The time format has no date element, so ParseExact fills in the current date,
				// not the activity's date.
				result.Add((fileNameParts[0], fileNameParts[1], DateTime.ParseExact(fileNameParts[2], "HH-mm-ss", CultureInfo.InvariantCulture), ds));
			}

			return result;
		}

		public IEnumerable<(string Name, string Type, DateTime Date, string Data)> LoadConfigurationLogEntries(Activity entry)
		{
			var result = new List<(string Name, string Type, DateTime Date, string Data)>();

			//Read EndReadoutFiles
			foreach (var logFile in entry.ReadoutPaths)
			{
				var info = new FileInfo(logFile);
				var data = File.ReadAllText(logFile);
				// Parsed like LoadLogEntries, but the file text is returned as is rather than
				// loaded into a DataSet.
				var fileNameParts = info.Name.Replace(".ConfigView", "").Split('_');

				result.Add((fileNameParts[0], fileNameParts[1], DateTime.ParseExact(fileNameParts[2], "HH-mm-ss", CultureInfo.InvariantCulture),
				            data));
			}

			return result;
		}

		public List<Activity> GetActivities()
		{
			try
			{
				// Before SetupLog there is no folder to read, so an empty list is returned.
				if (string.IsNullOrEmpty(_logPath)) return new List<Activity>();

				// Only files directly in the _logType folder are read, which are the JSON indexes,
				// since entry files sit in subfolders; one unreadable or non-JSON file, or a
				// missing folder, makes the whole call return an empty list.
				return Directory.EnumerateFiles(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _logPath,
				                                             _logType))
				                .Select(file => JsonSerializer.Deserialize<Activity>(File.ReadAllText(file)))
				                .Where(result => result != null).ToList();
			}
			catch (Exception)
			{
				return new List<Activity>();
			}
		}

		public void Delete(Activity activity)
		{
			// The index name is rebuilt from ActivityDate and SerialNumber with the same format
			// EndLog used, so it matches once the date round-trips through JSON.
			var paths = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _logPath, _logType,
			                         $"{activity.ActivityDate:yyyy-MM-dd-H-m-s}.{activity.SerialNumber}.json");
			
			foreach (var readoutPath in activity.ReadoutPaths)
			{
				// File.Delete ignores a file that is already gone but throws when its folder is
				// missing; the empty day folders are not removed.
				File.Delete(readoutPath);
			}

			if (File.Exists(paths))
				File.Delete(paths);
		}

		public void DeleteCurrentActivity()
		{
			// Before the first StartLog the current activity is null and Delete throws.
			Delete(_currentActivity);
		}

		public Activity ReturnCurrentActivity()
		{
			return _currentActivity;
		}

		public bool IsLogEmpty()
		{
			return _logBody.Count == 0;
		}
		#endregion
		/// <summary>
		/// Row 0 of table RegisterInUse holds one bool per column name; every column flagged false
		/// is removed from all tables except SerialNo and CustomerNo, including RegisterInUse
		/// itself. Row 0 must exist, each value must be a bool, and each flagged column must exist
		/// in every affected table, or the cast or Columns.Remove throws.
		/// </summary>
		private void RemoveNotUsed(DataSet ds, out DataSet newDs)
		{
			newDs = ds.Copy();

			var removeItem = new List<Tuple<string, bool>>();

			// Get the RegisterInUse table. If it doesn't exists nothing to do...
			if (newDs.Tables["RegisterInUse"] == null)
				return;

			// Get all shown/hidden columns
			foreach (var col in newDs.Tables["RegisterInUse"].Columns)
			{
				var column = col as DataColumn;
				if (column != null)
				{
					// store the RegisterInUse value
					var remove = column.ColumnName;
					var value = (bool)newDs.Tables["RegisterInUse"].Rows[0][column.ColumnName];

					removeItem.Add(Tuple.Create(remove, value));
				}
			}

			// Remove ALL not used columns
			foreach (var (item1, item2) in removeItem)
			{
				if (!item2)
				{
					foreach (DataTable table in newDs.Tables)
					{
						if (table.TableName != "SerialNo" && table.TableName != "CustomerNo")
						{
							table.Columns.Remove(item1);
						}
					}
				}
			}
		}
	}
}
