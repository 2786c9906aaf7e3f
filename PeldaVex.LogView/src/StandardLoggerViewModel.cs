/*
 * Reads a logger's records from a meter into a DataSet and shows them as a grid of dynamic rows
 * and as chart series, or rebuilds the same views from a saved DataSet. The live constructor keeps
 * the settings tab and the communication object and subscribes to the tab's graph-data and
 * progress events, while the second constructor fills every collection at once from the saved
 * tables and turns reading off. For a live read, OnInitializeAsync builds the register list once,
 * PrepareRead checks the selection and meter identity and authorizes, InitializeData replaces the
 * DataSet, and Read runs ReadEntries on a pool thread. ReadEntries loops over sets of entries
 * until the last id is reached, a set reports it is finished, the connection drops or
 * CanCloseAsync stops it. Each pass appends new table rows as dynamic rows. ToggleGraphRegister
 * and SetY1ChartType/SetY2ChartType keep SelectedRegisters ordered by series type for the chart.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Caliburn.Micro;

using PeldaVex.Common;
using PeldaVex.Interfaces;
using PeldaVex.LogView.Common;
using Preferences = PeldaVex.LogView.Common.Preferences;

using Metertool.Localization;

namespace PeldaVex.LogView
{
	public class StandardLoggerViewModel : ContextualScreen
	{


		#region Variables



		/// <summary>
		/// Source of register definitions, communication, events and the SettingsId key for stored
		/// preferences; stays null in the reopen constructor, which is why OnDeactivateAsync checks
		/// it.
		/// </summary>
		private readonly ITaskTab _loggerSettings;
		/// <summary>
		/// Stop flag for the ReadEntries loop on the pool thread; set by each set read, by reaching
		/// the high id, or by CanCloseAsync when the user stops the read.
		/// </summary>
		private bool _readingFinished;
		private bool _connectionLost;
		private DataTable _registersTemp;
		/// <summary>
		/// Backing store for Data; InitializeData replaces it before every read, so earlier rows do
		/// not survive a new read.
		/// </summary>
		private DataSet _loggerDataSet;

		/// <summary>
		/// Log entries; the type of the first Value picks the range selector in the live
		/// constructor, and the count is shown as the log depth.
		/// </summary>
		private List<(string Key, object Value)> _loggerDates;
		/// <summary>
		/// Ids of registers to offer; OnInitializeAsync keeps only definitions whose RegisterId
		/// appears here.
		/// </summary>
		private readonly List<uint> _registerIds;

		private readonly ClsMain _loggerInteraction;
		private readonly IDialogService _dialogService;
		private readonly ActivityLog _activityLog;
		private readonly ITrackEvents _eventService;

		private CancellationTokenSource _tokenSource;
		private CancellationToken _readToken;
		/// <summary>
		/// Set by the reopen constructor and after the first live setup, so OnInitializeAsync
		/// builds the register list and in-use row only once.
		/// </summary>
		private bool _isInitialized;



		private DataView _registerData;




		/// <summary>
		/// Grid rows; each object carries Id, Date and one member per selected register name,
		/// matching the RegisterInfo columns.
		/// </summary>
		private BindableCollection<ExpandoObject> _dynamicRegisters = new BindableCollection<ExpandoObject>();


		private List<ExpandoObject> _tempList = new List<ExpandoObject>();

		/// <summary>
		/// Chart series for charted types; Y1 and Y2 lists hold separate copies of these, and
		/// SelectedRegisters holds what is drawn.
		/// </summary>
		private BindableCollection<RegisterGraph> _graphRegisters = new BindableCollection<RegisterGraph>();
		private BindableCollection<RegisterGraph> _selectableY1Registers = new BindableCollection<RegisterGraph>();
		private BindableCollection<RegisterGraph> _selectableY2Registers = new BindableCollection<RegisterGraph>();
		private BindableCollection<RegisterGraph> _selectedRegisters = new BindableCollection<RegisterGraph>();

		private bool _selectAllRegisters;
		private string _serialNumber;
		private bool _canRead;
		private bool _canLoad;
		private uint _progress;
		private uint _progressMax;
		private bool _isReading;
		private bool _isBack;
		private string _actualLogDepth;
		private uint _loggerOffsetLow;
		private uint _loggerOffsetHigh;
		private bool _deleteLastRow;
		/// <summary>
		/// Count of Register rows already turned into dynamic rows; each pass of ReadEntries starts
		/// from it, so no row is converted twice.
		/// </summary>
		private int _updatedCount;
		private bool _barOrLineY1;
		private bool _barOrLineY2;
		private bool _firstRead = true;
		private BindableCollection<RegisterInfo> _registerInfo = new BindableCollection<RegisterInfo>();



		#endregion



		public StandardLoggerViewModel(ITaskTab loggerSettings, List<(string Key, object Value)> loggerDates, List<uint> registerIds,
			ClsMain loggerInteraction, IDialogService dialogService, ActivityLog activityLog, ITrackEvents eventService)
		{

			_loggerSettings = loggerSettings;
			_loggerDates = loggerDates;
			_registerIds = registerIds;
			_connectionLost = false;
			_canRead = true;
			_loggerInteraction = loggerInteraction;
			// Communication is handed to the tab before any table is built from its settings.
			_loggerSettings.InitializeCommunication(_loggerInteraction);
			_dialogService = dialogService;
			_activityLog = activityLog;
			_eventService = eventService;
			_registersTemp = ClsDataSet.GetDataTable(_loggerSettings.LoggerSettings);
			_loggerDataSet = ClsDataSet.GetDataSet(_loggerSettings.LoggerSettings);
			// A single unit row is added because unit lookups everywhere read Rows[0] of
			// RegisterUnit.
			DataRow theUnitRow = _loggerDataSet.Tables["RegisterUnit"].NewRow();
			_loggerDataSet.Tables["RegisterUnit"].Rows.Add(theUnitRow);

			DisplayName = _loggerSettings.Description;

			// With 240 entries the depth reads "240"; with none it shows the localized empty-log
			// text.
			if (loggerDates.Count == 0)
				ActualLogDepth = Resources.TheLogIsEmpty ?? "";
			else
				ActualLogDepth = string.Format("{0}", loggerDates.Count);

			Context = "Tabbed";

			AvailableRegisters = new BindableCollection<RegisterSelection>(); ;
			// A DateTime first value gives a date-range selector, a string gives a log-id selector
			// sized by the entry count, and any other type leaves RangeSelection null; an empty
			// log disables reading.
			if (_loggerDates.Count > 0)
			{
				var theItem2 = _loggerDates.FirstOrDefault().Value;
				if (theItem2 is DateTime)
				{
					RangeSelection = new DateTimeRangeSelectionViewModel(_loggerDates, _loggerSettings.LoggerSelectionType);
				}
				else if (theItem2 is string)
					RangeSelection = new LogIdRangeSelectionViewModel(_loggerDates.Count());
			}
			else
				CanRead = false;

			// These events can fire while ReadEntries runs on the pool thread.
			_loggerSettings.NewGraphData += LoggerSettingsNewGraphData;
			_loggerSettings.Progessed += LoggerSettingsProgessed;
		}

		/// <summary>
		/// Progress accumulates increments; ReadEntries resets it to 0, and ProgressMax is entries
		/// times selected registers.
		/// </summary>
		private void LoggerSettingsProgessed(uint progress)
		{
			Progress += progress;
		}

		/// <summary>
		/// Zip pairs dates with values and stops at the shorter list, so 5 dates and 4 values give
		/// 4 points; each list gets its own DataPoint objects, and an unknown register name adds
		/// nothing.
		/// </summary>
		private void LoggerSettingsNewGraphData(string registerName, List<DateTime> dates, List<decimal> values)
		{
			GraphRegisters.FirstOrDefault(gr => gr.Name == registerName)?.Values.AddRange(dates.Zip(values, (dr, val) => new DataPoint() { Date = dr, Value = val }));
			SelectableY1Registers.FirstOrDefault(gr => gr.Name == registerName)?.Values.AddRange(dates.Zip(values, (dr, val) => new DataPoint() { Date = dr, Value = val }));
			SelectableY2Registers.FirstOrDefault(gr => gr.Name == registerName)?.Values.AddRange(dates.Zip(values, (dr, val) => new DataPoint() { Date = dr, Value = val }));
		}


		/// <summary>
		/// Rebuilds the views from a saved DataSet whose RegisterInUse and RegisterUnit tables each
		/// hold one row keyed by register name and whose Register table has a Date column plus one
		/// column per register; reading and loading stay off.
		/// </summary>
		public StandardLoggerViewModel(string name, DataSet data)
		{
			CanRead = false;
			CanLoad = false;
			_isInitialized = true;
			IsBack = true;
			DisplayName = name;
			Context = "Tabbed";
			AvailableRegisters = new BindableCollection<RegisterSelection>();
			Data = data;
			// Column names are matched to these definitions with First, which throws if a column
			// has no matching register.
			ClsRegisterList registers = new ClsRegisterList(true);

			GraphRegisters = new BindableCollection<RegisterGraph>();
			DynamicRegisters = new BindableCollection<ExpandoObject>();

			RegisterInfo = new BindableCollection<RegisterInfo>();
			// The Date entry is added first so the grid shows the date before the register
			// columns.
			RegisterInfo.Add(new RegisterInfo() { RegisterName = "Date", RegisterTranslation = Resources.Date });
			foreach (DataColumn column in Data.Tables["RegisterInUse"].Columns)
			{
				// A register counts as in use only when its bool cell in the single in-use row is
				// true.
				if ((bool)Data.Tables["RegisterInUse"].Rows[0][column.ToString()])
				{
					ClsRegister redisterTemp = registers.RegisterList().First(r => r.Name == column.ToString());
					RegisterInfo info = new RegisterInfo()
					{
						RegisterTranslation = redisterTemp.Translation + " " + clsUtils.UnitsToString((byte)Data.Tables["RegisterUnit"].Rows[0][column.ToString()]),
						RegisterName = redisterTemp.Name,
						RegisterType = redisterTemp.RegisterType
					};
					AvailableRegisters.Add(new RegisterSelection() { Register = redisterTemp, Selected = true });

					// Only decimal registers get a chart series when reopening, while a live read
					// also charts the temperature and flow types.
					if (redisterTemp.RegisterType == ClsRegister.EnumRegisterType.IsDecimal)
					{
						RegisterGraph graphTemp = new RegisterGraph(redisterTemp)
						{
							Id = redisterTemp.Translation + " " + clsUtils.UnitsToString((byte)Data.Tables["RegisterUnit"].Rows[0][column.ToString()]),
							Name = redisterTemp.Name,
							Values = new BindableCollection<DataPoint>()
						};
						// Each saved row becomes one point; the casts expect a DateTime Date
						// column and decimal register columns.
						for (int j = 0; j < Data.Tables["Register"].Rows.Count; j++)
						{
							graphTemp.Values.Add(new DataPoint()
							{
								Date = (DateTime)Data.Tables["Register"].Rows[j]["Date"],
								Value = (decimal)Data.Tables["Register"].Rows[j][column.ToString()],
							});
						}
						GraphRegisters.Add(graphTemp);
					}
					RegisterInfo.Add(info);
				}
			}


			// One dynamic row per saved row, with Id left at 0; Date was set just above, so its
			// value is overwritten with the row's date.
			foreach (DataRow row in Data.Tables["Register"].Rows)
			{
				dynamic temp = new ExpandoObject();
				temp.Id = 0;
				temp.Date = DateTime.MinValue;
				IDictionary<string, object> dictTemp = temp as IDictionary<string, object>;
				if (dictTemp.ContainsKey("Date"))
				{
					dictTemp["Date"] = row["Date"];
				}
				else
				{
					dictTemp.Add("Date", row["Date"]);
				}

				foreach (DataColumn column in Data.Tables["RegisterInUse"].Columns)
				{
					if ((bool)Data.Tables["RegisterInUse"].Rows[0][column.ToString()])
					{
						ClsRegister redisterTemp = registers.RegisterList().First(r => r.Name == column.ToString());
						dictTemp = temp as IDictionary<string, object>;
						if (dictTemp.ContainsKey(redisterTemp.Name))
						{
							dictTemp[redisterTemp.Name] = row[column.ToString()];
						}
						else
						{
							dictTemp.Add(redisterTemp.Name, row[column.ToString()]);
						}
					}
				}

				DynamicRegisters.Add(temp);
			}

			// Each axis list gets new RegisterGraph instances, so series type and selection can
			// differ between Y1 and Y2.
			SelectableY1Registers.AddRange(GraphRegisters.Select(r => new RegisterGraph(r)));
			SelectableY2Registers.AddRange(GraphRegisters.Select(r => new RegisterGraph(r)));
		}

		protected override Task OnInitializeAsync(CancellationToken cancellationToken)
		{
			if (_isInitialized)
				return base.OnInitializeAsync(cancellationToken);

			// Filters the settings' registers to the offered ids, then restores which were
			// selected last time under this SettingsId.
			IEnumerable<ClsRegister> registers = _loggerSettings.LoggerSettings.RegisterList().Where(x => _registerIds.Contains(x.RegisterId));
			AvailableRegisters.AddRange(registers.Select(r => new RegisterSelection { Register = r, Selected = false }));
			Preferences.RestoreSelectedSettings(AvailableRegisters, _loggerSettings.SettingsId);

			// The single in-use row mirrors the restored selection, one bool column per register
			// name.
			DataRow t = _loggerDataSet.Tables["RegisterInUse"].NewRow();
			_loggerDataSet.Tables["RegisterInUse"].Rows.Add(t);

			foreach (RegisterSelection item in AvailableRegisters)
			{
				t[item.Register.Name] = item.Selected;
			}
			// The port is opened only once, together with the rest of the one-time setup.
			_loggerInteraction.InitPort();
			_isInitialized = true;
			return base.OnInitializeAsync(cancellationToken);
		}

		protected override Task OnActivateAsync(CancellationToken cancellationToken)
		{
			return base.OnActivateAsync(cancellationToken);
		}

		/// <summary>
		/// While reading, closing asks the user; declining keeps the screen open, and confirming
		/// sets the stop flag that the read loop checks and then ends and deletes the current
		/// activity.
		/// </summary>
		public override async Task<bool> CanCloseAsync(CancellationToken cancellationToken = default)
		{
			if (IsReading)
			{
				bool yes = await _dialogService.ShowMessage(Resources.CancelLogReadTitle, Resources.StillReadingLog, Resources.Cancel, Resources.StopRead);
				if (!yes)
					return false;

				IsReading = false;
				_readingFinished = true;
				_activityLog.EndLog();
				_activityLog.DeleteCurrentActivity();
				return true;
			}
			return true;
		}
		/// <summary>
		/// Stores which registers are chosen on each axis under the SettingsId; reopened screens
		/// have no settings tab and skip this.
		/// </summary>
		protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
		{
			if (_loggerSettings != null)
			{
				Preferences.SaveSelectedY1Registers(SelectableY1Registers, _loggerSettings.SettingsId);
				Preferences.SaveSelectedY2Registers(SelectableY2Registers, _loggerSettings.SettingsId);
			}
			return base.OnDeactivateAsync(close, cancellationToken);
		}

		public BindableCollection<RegisterSelection> AvailableRegisters
		{
			get;
			set;
		}


		/// <summary>
		/// Set only by the live constructor; null for reopened data and for an empty log.
		/// </summary>
		public ISelectRanges RangeSelection
		{
			get;
		}


		public DataSet Data
		{
			get => _loggerDataSet;
			private set => _loggerDataSet = value;
		}

		public DataView RegisterData
		{
			// With no cached view, each get builds a new view over the Register table showing only
			// rows in the Added state.
			get => _registerData ?? new DataView(_loggerDataSet.Tables["Register"], "", "", DataViewRowState.Added);
		}

		public DataTable RegisterDataTable
		{
			get => _loggerDataSet.Tables["Register"];
		}


		public BindableCollection<ExpandoObject> DynamicRegisters
		{
			get => _dynamicRegisters;
			set => Set(ref _dynamicRegisters, value);
		}


		public BindableCollection<RegisterGraph> GraphRegisters
		{
			get => _graphRegisters;
			set => Set(ref _graphRegisters, value);
		}

		public BindableCollection<RegisterGraph> SelectableY1Registers
		{
			get => _selectableY1Registers;
			set => Set(ref _selectableY1Registers, value);
		}

		public BindableCollection<RegisterGraph> SelectableY2Registers
		{
			get => _selectableY2Registers;
			set => Set(ref _selectableY2Registers, value);
		}

		public BindableCollection<RegisterGraph> SelectedRegisters
		{
			get => _selectedRegisters;
			set => Set(ref _selectedRegisters, value);
		}
		public BindableCollection<RegisterInfo> RegisterInfo
		{
			get => _registerInfo;
			set
			{
				Set(ref _registerInfo, value);
			}
		}


		/// <summary>
		/// The selection is applied to every register before the flag is stored.
		/// </summary>
		public bool SelectAllRegisters
		{
			get => _selectAllRegisters;
			set
			{
				if (value) SelectAll();
				else SelectNone();
				Set(ref _selectAllRegisters, value);
			}
		}

		public string SerialNumber
		{
			get => _serialNumber;
			set => Set(ref _serialNumber, value);
		}

		public bool CanRead
		{
			get => _canRead;
			private set => Set(ref _canRead, value);
		}

		public bool CanLoad
		{
			get => _canLoad;
			private set => Set(ref _canLoad, value);
		}

		public uint Progress
		{
			get => _progress;
			set => Set(ref _progress, value);
		}


		public uint ProgressMax
		{
			get => _progressMax;
			set => Set(ref _progressMax, value);
		}


		public bool IsReading
		{
			get => _isReading;
			set => Set(ref _isReading, value);
		}

		public bool IsBack
		{
			get => _isBack;
			set => Set(ref _isBack, value);
		}

		public string ActualLogDepth
		{
			get => _actualLogDepth;
			set => Set(ref _actualLogDepth, value);
		}



		/// <summary>
		/// Entry point from the view; the finally block resets StayOpen, IsReading and CanRead on
		/// every path, including the early returns.
		/// </summary>
		public async void PrepareRead()
		{
			try
			{
				_loggerInteraction.StayOpen = true;
				IsReading = true;
				IsBack = true;
				CanRead = false;
				SelectableY1Registers.Clear();
				SelectableY2Registers.Clear();
				SelectedRegisters.Clear();

				if (!AvailableRegisters.Any(r => r.Selected))
				{
					await _dialogService.ShowMessage(Resources.SelectRegisters, Resources.SelectOneOrMoreRegisters, Resources.OK);
					return;
				}

				// The selection is stored before the meter checks, so it is kept even if
				// validation fails.
				Preferences.SaveSelectedSettings(AvailableRegisters, _loggerSettings.SettingsId);

				// The serial number is validated before authorization; a mismatch asks the user to
				// reconnect and stops.
				bool serialOk = _loggerInteraction.ValidateSerialNo(_loggerSettings.DestinationAddress);
				if (!serialOk)
				{
					await _dialogService.ShowMessage(Resources.Message, Resources.PleaseReconnectTheMeterBeforeReadingIt, Resources.OK);
					return;
				}
				await _loggerInteraction.Authorize(_loggerSettings.DestinationAddress);

				IEnumerable<uint> records = AvailableRegisters.Where(x => x.Selected).Select(y => y.Register.RegisterId);
				// Selected register ids joined with colons, e.g. "3:17:42", go into the tracking
				// event.
				string str = string.Join(":", records);
				_eventService.TrackEvent("ReadingLogger", new Dictionary<string, string> { { "Logger", DisplayName ?? "" }, { "Registers", str ?? "" } });

				// InitializeData must come first, because ReadEntries writes into the fresh
				// DataSet it creates.
				InitializeData();
				await Read();
			}
			finally
			{
				_loggerInteraction.StayOpen = false;
				IsReading = false;
				CanRead = true;
			}
		}

		/// <summary>
		/// Replaces the DataSet, adds the single unit row and the single in-use row, and copies the
		/// current selection into the in-use row.
		/// </summary>
		public void InitializeData()
		{
			_loggerDataSet = ClsDataSet.GetDataSet(_loggerSettings.LoggerSettings);

			DataRow t = _loggerDataSet.Tables["RegisterUnit"].NewRow();
			_loggerDataSet.Tables["RegisterUnit"].Rows.Add(t);

			DataRow tt = _loggerDataSet.Tables["RegisterInUse"].NewRow();
			_loggerDataSet.Tables["RegisterInUse"].Rows.Add(tt);

			foreach (RegisterSelection item in AvailableRegisters)
			{
				tt[item.Register.Name] = item.Selected;
			}
			_connectionLost = false;
		}

		public void UpdateUnits()
		{
		}

		/// <summary>
		/// Runs ReadEntries on a pool thread; property changes raised there come from that thread.
		/// </summary>
		public async Task Read()
		{
			await Task.Run(ReadEntries, _readToken);
		}



		private void ReadSerialNo()
		{
			_connectionLost = !_loggerInteraction.ReadSerialNo(_loggerSettings.DestinationAddress, out string serialNo);
			if (_loggerDataSet.Tables["SerialNo"].Rows.Count == 0)
			{
				_loggerDataSet.Tables["SerialNo"].Rows.Add();
				_loggerDataSet.Tables["SerialNo"].Rows[0]["SerialNo"] = serialNo;
			}
			else
				_loggerDataSet.Tables["SerialNo"].Rows[0]["SerialNo"] = serialNo;
		}

		private void ReadCustomerNo()
		{
			_connectionLost = !_loggerInteraction.ReadCustomerNo(_loggerSettings.DestinationAddress, out string customerNo);
			if (_loggerDataSet.Tables["CustomerNo"].Rows.Count == 0)
			{
				_loggerDataSet.Tables["CustomerNo"].Rows.Add();
				_loggerDataSet.Tables["CustomerNo"].Rows[0]["CustomerNo"] = customerNo;
			}
			else
				_loggerDataSet.Tables["CustomerNo"].Rows[0]["CustomerNo"] = customerNo;
		}

		private void UpdateData()
		{
			var currentCount = _loggerDataSet.Tables["Register"].Rows.Count;
			if (_updatedCount > currentCount)
			{
				for (int counter = currentCount; counter < _updatedCount; counter++)
				{
					if (_registersTemp.Rows.Count > counter)
					{
						DataRow r = _loggerDataSet.Tables["Register"].NewRow();
						r.ItemArray = _registersTemp.Rows[counter].ItemArray;
						_loggerSettings.SpecialRegisters.UpdateDataRow(r);
						_loggerDataSet.Tables["Register"].Rows.Add(r);
						var cc = _loggerDataSet.Tables["Register"].Rows.Count;
					}
				}

				if (_loggerSettings.LoggerSettings.UseSerialNo())
				{
					if (_loggerDataSet.Tables["SerialNo"].Rows.Count == 0)
						SerialNumber = "";
					else
						SerialNumber = (string)_loggerDataSet.Tables["SerialNo"].Rows[0]["SerialNo"];
				}
				DataSet dupla = _loggerDataSet.Copy();
				_loggerDataSet = dupla;
			}
		}



		public void SelectAll()
		{
			foreach (RegisterSelection item in AvailableRegisters)
			{
				item.Selected = true;
			}
		}

		public void SelectNone()
		{
			foreach (RegisterSelection item in AvailableRegisters)
			{
				item.Selected = false;
			}
		}
		/// <summary>
		/// y1OrY2 true means the Y1 axis, whose series type follows BarOrLineY1; otherwise Y2
		/// follows BarOrLineY2. On Y1 bars are appended and lines go to the front, on Y2 lines are
		/// appended and bars go to the front, and Contains prevents duplicates.
		/// </summary>
		public void ToggleGraphRegister(RegisterGraph dataContext, bool keepOrRemove, bool y1OrY2)
		{
			if (dataContext == null) return;
			if (y1OrY2)
			{
				if (BarOrLineY1)
					dataContext.SeriesType = SeriesType.BarSeriesY1;
				else
					dataContext.SeriesType = SeriesType.FastLineY1;

				if (keepOrRemove)
				{
					if (!SelectedRegisters.Contains(dataContext))
					{
						if (dataContext.SeriesType == SeriesType.BarSeriesY1)
							SelectedRegisters.Add(dataContext);
						else
							SelectedRegisters.Insert(0, dataContext);
					}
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
				else
					dataContext.SeriesType = SeriesType.FastLineY2;

				if (keepOrRemove)
				{
					if (!SelectedRegisters.Contains(dataContext))
					{
						if (dataContext.SeriesType == SeriesType.FastLineY2)
							SelectedRegisters.Add(dataContext);
						else
							SelectedRegisters.Insert(0, dataContext);
					}
				}
				else
				{
					SelectedRegisters.Remove(dataContext);
				}
			}
			// The collection instance is unchanged, so the change is raised explicitly.
			NotifyOfPropertyChange(() => SelectedRegisters);
		}
		/// <summary>
		/// The first pass removes every Y1 item and sets its type; the second re-adds the selected
		/// ones. For example, selected lines A and B end up as B, A at the front, because each is
		/// inserted at index 0.
		/// </summary>
		public void SetY1ChartType(bool bars)
		{
			foreach (RegisterGraph item in SelectableY1Registers)
			{
				SelectedRegisters.Remove(item);
				item.SeriesType = bars ? SeriesType.BarSeriesY1 : SeriesType.FastLineY1;
			}
			foreach (RegisterGraph item in SelectableY1Registers)
			{
				if (item.Selected)
				{
					if (item.SeriesType == SeriesType.BarSeriesY1)
						SelectedRegisters.Add(item);
					else
						SelectedRegisters.Insert(0, item);
				}
			}
			NotifyOfPropertyChange(() => SelectedRegisters);
		}
		/// <summary>
		/// Same two passes as SetY1ChartType, with Y2 lines appended and Y2 bars inserted at the
		/// front.
		/// </summary>
		public void SetY2ChartType(bool bars)
		{
			foreach (RegisterGraph item in SelectableY2Registers)
			{
				SelectedRegisters.Remove(item);
				item.SeriesType = bars ? SeriesType.BarSeriesY2 : SeriesType.FastLineY2;
			}
			foreach (RegisterGraph item in SelectableY2Registers)
			{
				if (item.Selected)
				{
					if (item.SeriesType == SeriesType.FastLineY2)
						SelectedRegisters.Add(item);
					else
						SelectedRegisters.Insert(0, item);
				}
			}
			NotifyOfPropertyChange(() => SelectedRegisters);
		}

		/// <summary>
		/// True makes ToggleGraphRegister give Y1 series the bar type.
		/// </summary>
		public bool BarOrLineY1
		{
			get => _barOrLineY1; set
			{
				Set(ref _barOrLineY1, value);
			}
		}
		public bool BarOrLineY2
		{
			get => _barOrLineY2; set
			{
				Set(ref _barOrLineY2, value);
			}
		}

		/// <summary>
		/// Runs on a pool thread; any exception goes to TrackError, and StayOpen is cleared in
		/// every case.
		/// </summary>
		private void ReadEntries()
		{
			try
			{
				_loggerOffsetLow = RangeSelection.GetFromIndex();
				_loggerOffsetHigh = RangeSelection.GetToIndex();
				_loggerInteraction.StayOpen = true;
				_deleteLastRow = false;

				// The selector's from and to indices are turned into the first id to read and the
				// highest id.
				_loggerSettings.GetFirstAndLastId(_loggerOffsetLow, _loggerOffsetHigh, out uint line, out uint offsetHigh);

				_connectionLost = false;
				foreach (RegisterSelection item in AvailableRegisters)
					_loggerDataSet.Tables["RegisterInUse"].Rows[0][item.Register.Name] = item.Selected;


				BindableCollection<RegisterGraph> graphRegisters = new BindableCollection<RegisterGraph>();
				foreach (RegisterSelection item in AvailableRegisters)
				{
					if (item.Selected)
					{
						// Only decimal, MC21 temperature, MC21 flow and MC602 temperature
						// registers are charted; other selected types appear only in the grid.
						if (item.Register.RegisterType == ClsRegister.EnumRegisterType.IsDecimal
							|| item.Register.RegisterType == ClsRegister.EnumRegisterType.IsTemperatureMC21
							|| item.Register.RegisterType == ClsRegister.EnumRegisterType.IsFlowMC21
							|| item.Register.RegisterType == ClsRegister.EnumRegisterType.IsTemperatureMC602
							)
						{
							graphRegisters.Add(new RegisterGraph(item.Register)
							{
								Id = item.Register.Translation + " " + clsUtils.UnitsToString((byte)_loggerDataSet.Tables["RegisterUnit"].Rows[0][item.Register.Name]),
								Name = item.Register.Name,
								Values = new BindableCollection<DataPoint>()
							});
						}
					}
				}

				// The axis lists get fresh copies of the new series, and then the stored per-axis
				// selection is restored.
				GraphRegisters = graphRegisters;
				SelectableY1Registers.AddRange(GraphRegisters.Select(r => new RegisterGraph(r)));
				SelectableY2Registers.AddRange(GraphRegisters.Select(r => new RegisterGraph(r)));
				Preferences.RestoreSelectedY1Registers(SelectableY1Registers, _loggerSettings.SettingsId);
				Preferences.RestoreSelectedY2Registers(SelectableY2Registers, _loggerSettings.SettingsId);


				BindableCollection<ExpandoObject> tempDynamicRegister = new BindableCollection<ExpandoObject>();

				BindableCollection<RegisterInfo> registerInfo = new BindableCollection<RegisterInfo>();
				registerInfo.Add(new RegisterInfo() { RegisterName = "Date", RegisterTranslation = Resources.Date });

				dynamic row = new ExpandoObject();
				row.Id = 0;
				row.Date = DateTime.MinValue;

				foreach (RegisterSelection reg in AvailableRegisters)
				{
					if (reg.Selected == true)
					{
						registerInfo.Add(
						   new RegisterInfo()
						   {
							   RegisterName = reg.Register.Name,
							   RegisterTranslation = reg.Register.Translation + " " + clsUtils.UnitsToString((byte)_loggerDataSet.Tables["RegisterUnit"].Rows[0][reg.Register.Name]),
							   RegisterType = reg.Register.RegisterType
						   }
							);
					}
				}

				RegisterInfo = registerInfo;
				DynamicRegisters = new BindableCollection<ExpandoObject>();
				DynamicRegisters.Remove(row);

				Progress = 0;
				_updatedCount = 0;
				// Either the serial or the customer number is read into the DataSet; a lost
				// connection there means the read loop never runs.
				if (_loggerSettings.LoggerSettings.UseSerialNo())
					_loggerSettings.ReadSerialNo(_loggerDataSet, out _connectionLost);
				else
					_loggerSettings.ReadCustomerNo(_loggerDataSet, out _connectionLost);

				// For example, 100 entries and 3 selected registers give ProgressMax 300.
				uint numberOfEntries = _loggerSettings.GetNumberOffEntries(line, offsetHigh);
				ulong numberOfRegisters = numberOfEntries;
				ProgressMax = (uint)((long)numberOfRegisters * AvailableRegisters.Count(x => x.Selected));

				_readingFinished = false;
				// firstTime stays false until a pass ends without a lost connection, so the
				// unit-appending block runs only on the first pass.
				bool firstTime = false;

				List<RegisterSelection> selectedRegisters = AvailableRegisters.Where(x => x.Selected).ToList();
				while (!_readingFinished && !_connectionLost)
				{
					// Read as many records as possible
					_loggerSettings.ReadSetOfEntries(_loggerDataSet, selectedRegisters, line, offsetHigh, out uint top, out _readingFinished, firstTime, out _connectionLost, out uint temp);
					// After the first set, the unit bytes now in RegisterUnit are appended to
					// every series label and column heading except Date.
					if (firstTime == false)
					{
						foreach (RegisterGraph item in GraphRegisters)
							item.Id = item.Id + " " + clsUtils.UnitsToString((byte)_loggerDataSet.Tables["RegisterUnit"].Rows[0][item.Name]);
						foreach (RegisterGraph item in SelectableY1Registers)
							item.Id = item.Id + " " + clsUtils.UnitsToString((byte)_loggerDataSet.Tables["RegisterUnit"].Rows[0][item.Name]);
						foreach (RegisterGraph item in SelectableY2Registers)
							item.Id = item.Id + " " + clsUtils.UnitsToString((byte)_loggerDataSet.Tables["RegisterUnit"].Rows[0][item.Name]);

						foreach (RegisterInfo item in RegisterInfo)
						{
							if (item.RegisterName == "Date")
								continue;
							item.RegisterTranslation = item.RegisterTranslation + " " + clsUtils.UnitsToString((byte)_loggerDataSet.Tables["RegisterUnit"].Rows[0][item.RegisterName]);
						}
					}


					// Only rows added since the last pass are converted: with 50 rows done and 40
					// new ones, rows 50 to 89 are processed, each after SpecialRegisters adjusts
					// it.
					for (int i = _updatedCount; i < _loggerDataSet.Tables["Register"].Rows.Count; i++)
					{
						DataRow pdrow = _loggerDataSet.Tables["Register"].Rows[i];

						_loggerSettings.SpecialRegisters.UpdateDataRow(pdrow);


						dynamic row2 = new ExpandoObject();
						row2.Id = _loggerDataSet.Tables["Register"].Rows[i]["Id"];
						row2.Date = _loggerDataSet.Tables["Register"].Rows[i]["Date"];

						foreach (RegisterSelection reg in selectedRegisters)
						{
							if (reg.Selected == true)
							{
								IDictionary<string, object> dictTemp;
								dictTemp = row2 as IDictionary<string, object>;
								if (dictTemp.ContainsKey(reg.Register.Name))
								{
									dictTemp[reg.Register.Name] = _loggerDataSet.Tables["Register"].Rows[i][reg.Register.Name];
								}
								else
								{
									dictTemp.Add(reg.Register.Name, _loggerDataSet.Tables["Register"].Rows[i][reg.Register.Name]);
								}
							}
						}
						tempDynamicRegister.Add(row2);
					}
					// New rows reach the bound collection once per pass rather than one by one.
					if (tempDynamicRegister.Count > 0)
					{
						DynamicRegisters.AddRange(tempDynamicRegister);
						tempDynamicRegister.Clear();
					}
					_updatedCount = _loggerDataSet.Tables["Register"].Rows.Count;
					// Reaching the highest id ends the loop; otherwise AdvanceLogId gives the
					// start id for the next set.
					if (offsetHigh == top)
					{
						_readingFinished = true; // We found the highest log id to read!
					}
					else
					{
						line = _loggerSettings.AdvanceLogId(top);
					}
					// The message is shown without awaiting it, and the loop condition then ends
					// reading.
					if (_connectionLost)
					{
						_dialogService.ShowMessage(Resources.Error, Resources.LostTheConnectionToTheMeter, Resources.OK);
					}
					else
						firstTime = true;
				}

				// The activity is saved with the current Data, including after a lost connection,
				// and then all bindings are refreshed.
				_activityLog.SaveActivity(DisplayName, "StandardLogger", DateTime.Now, Data);
				NotifyOfPropertyChange(() => Data);
				Refresh();

			}
			catch (Exception e)
			{
				_eventService.TrackError(e);
			}
			finally
			{
				_loggerInteraction.StayOpen = false;
			}
		}
	}
}
