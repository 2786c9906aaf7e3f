/*
 * Runs a date-and-time picker on top of the SfPicker wheel control, showing up to five string
 * columns (year, month, day, hour, minute) that stay in step with a two-way bindable Date.
 * PickerType picks which columns appear. UpdateHeaders and UpdateColumns build the header texts
 * and item lists in one fixed column order, and UpdateSelectedRow writes Date back as the selected
 * row in that same order. While the picker is open, a wheel change is parsed by an
 * UpdateSelectedDate overload into a new Date, whose change handler rebuilds the columns and
 * reselects the row. The updating flag and the equality checks before each Date assignment stop
 * that loop from repeating on unchanged values.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using Syncfusion.SfPicker.XForms;
using Xamarin.Forms;

namespace PeldaVex.LogView.Mobile.Controls
    {
    /// <summary>
    /// Every column item is a string, so selection and Date are compared as text: years are
    /// unpadded and every other part is two-digit and zero-padded. Changing that format means
    /// changing the Get* builders, UpdateSelectedRow and the UpdateSelectedDate overloads together.
    /// </summary>
    class DateAndTimePicker : SfPicker
        {
        DateTime _dateAtOpen;
        
        /// <summary>
        /// Defaults to all five columns; a change rebuilds both headers and columns so their counts
        /// match.
        /// </summary>
        public static readonly BindableProperty PickerTypeProperty = BindableProperty.Create
            (
             propertyName: nameof(PickerType),
             returnType: typeof(PickerType),
             declaringType: typeof(DateAndTimePicker),
             defaultBindingMode: BindingMode.OneWay,
             defaultValue: PickerType.DateAndTime,
             propertyChanged: OnPickerTypePropertyChanged
            );

        /// <summary>
        /// Two-way, so a value picked on the wheel flows back to the bound source. The DateTime.Now
        /// default is read once, when the type is initialized, so every picker not given a Date
        /// starts at that same instant.
        /// </summary>
        public static readonly BindableProperty DateProperty = BindableProperty.Create
            (
             propertyName: nameof(Date),
             returnType: typeof(DateTime),
             declaringType: typeof(DateAndTimePicker),
             defaultBindingMode: BindingMode.TwoWay,
             defaultValue: DateTime.Now,
             propertyChanged: OnDatePropertyChanged
            );

        /// <summary>
        /// If the type is initialized in year Y, the default lower bound is 1 January of Y-25,
        /// which makes the year column start at Y-25.
        /// </summary>
        public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create
            (
             propertyName: nameof(MinimumDate),
             returnType: typeof(DateTime),
             declaringType: typeof(DateAndTimePicker),
             defaultBindingMode: BindingMode.TwoWay,
             defaultValue: new DateTime(DateTime.Now.AddYears(-25).Year, 1, 1),
             propertyChanged: OnMinimumDatePropertyChanged
            );
        /// <summary>
        /// The default upper bound is 1 January of Y+25, so in that year only January and only its
        /// first day can be listed; this is the single-day case handled in UpdateColumns.
        /// </summary>
        public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create
            (
             propertyName: nameof(MaximumDate),
             returnType: typeof(DateTime),
             declaringType: typeof(DateAndTimePicker),
             defaultBindingMode: BindingMode.TwoWay,
             defaultValue: new DateTime(DateTime.Now.AddYears(25).Year, 1, 1),
             propertyChanged: OnMaximumDatePropertyChanged
            );

        /// <summary>
        /// The change handler copies this into SfPicker's HeaderText; the default matches the text
        /// the constructor sets.
        /// </summary>
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create
            (
             propertyName: nameof(Header),
             returnType: typeof(string),
             declaringType: typeof(DateAndTimePicker),
             defaultBindingMode: BindingMode.OneWay,
             defaultValue: "Date Picker",
             propertyChanged: OnHeaderPropertyChanged
            );

        public static readonly BindableProperty YearHeaderProperty = BindableProperty.Create
            (
             propertyName: nameof(YearHeader),
             returnType: typeof(string),
             declaringType: typeof(DateAndTimePicker),
             defaultBindingMode: BindingMode.OneWay,
             defaultValue: "Year",
             propertyChanged: OnYearHeaderPropertyChanged
            );
        /// <summary>
        /// Step of the year loop starting at MinimumDate's year; with years 2000 to 2010 and a step
        /// of 3 the column is 2000, 2003, 2006, 2009, so the last entry can fall short of the
        /// maximum year.
        /// </summary>
        public static readonly BindableProperty YearIntervalProperty = BindableProperty.Create
            (
             propertyName: nameof(YearInterval),
             returnType: typeof(int),
             declaringType: typeof(DateAndTimePicker),
             defaultBindingMode: BindingMode.OneWay,
             defaultValue: 1,
             propertyChanged: OnYearIntervalPropertyChanged
            );

        public static readonly BindableProperty MonthHeaderProperty = BindableProperty.Create
            (
             propertyName: nameof(MonthHeader),
             returnType: typeof(string),
             declaringType: typeof(DateAndTimePicker),
             defaultBindingMode: BindingMode.OneWay,
             defaultValue: "Month",
             propertyChanged: OnMonthHeaderPropertyChanged
            );
        /// <summary>
        /// Step of the month loop, counted from the first allowed month rather than from January.
        /// </summary>
        public static readonly BindableProperty MonthIntervalProperty = BindableProperty.Create
            (
             propertyName: nameof(MonthInterval),
             returnType: typeof(int),
             declaringType: typeof(DateAndTimePicker),
             defaultBindingMode: BindingMode.OneWay,
             defaultValue: 1,
             propertyChanged: OnMonthIntervalPropertyChanged
            );

        public static readonly BindableProperty DayHeaderProperty = BindableProperty.Create
            (
             propertyName: nameof(DayHeader),
             returnType: typeof(string),
             declaringType: typeof(DateAndTimePicker),
             defaultBindingMode: BindingMode.OneWay,
             defaultValue: "Day",
             propertyChanged: OnDayHeaderPropertyChanged
            );
        /// <summary>
        /// Step of the day loop, counted from the first allowed day of the month.
        /// </summary>
        public static readonly BindableProperty DayIntervalProperty = BindableProperty.Create
            (
             propertyName: nameof(DayInterval),
             returnType: typeof(int),
             declaringType: typeof(DateAndTimePicker),
             defaultBindingMode: BindingMode.OneWay,
             defaultValue: 1,
             propertyChanged: OnDayIntervalPropertyChanged
            );

        public static readonly BindableProperty HourHeaderProperty = BindableProperty.Create
            (
             propertyName: nameof(HourHeader),
             returnType: typeof(string),
             declaringType: typeof(DateAndTimePicker),
             defaultBindingMode: BindingMode.OneWay,
             defaultValue: "Hour",
             propertyChanged: OnHourHeaderPropertyChanged
            );
        /// <summary>
        /// Step of the hour loop from 00 up to 23; a step of 6 gives 00, 06, 12, 18.
        /// </summary>
        public static readonly BindableProperty HourIntervalProperty = BindableProperty.Create
            (
             propertyName: nameof(HourInterval),
             returnType: typeof(int),
             declaringType: typeof(DateAndTimePicker),
             defaultBindingMode: BindingMode.OneWay,
             defaultValue: 1,
             propertyChanged: OnHourIntervalPropertyChanged
            );

        public static readonly BindableProperty MinuteHeaderProperty = BindableProperty.Create
            (
             propertyName: nameof(MinuteHeader),
             returnType: typeof(string),
             declaringType: typeof(DateAndTimePicker),
             defaultBindingMode: BindingMode.OneWay,
             defaultValue: "Minute",
             propertyChanged: OnMinuteHeaderPropertyChanged
            );
        /// <summary>
        /// Step of the minute loop from 00 up to 59; a step of 15 gives 00, 15, 30, 45.
        /// </summary>
        public static readonly BindableProperty MinuteIntervalProperty = BindableProperty.Create
            (
             propertyName: nameof(MinuteInterval),
             returnType: typeof(int),
             declaringType: typeof(DateAndTimePicker),
             defaultBindingMode: BindingMode.OneWay,
             defaultValue: 1,
             propertyChanged: OnMinuteIntervalPropertyChanged
            );

        /// <summary>
        /// Headers and columns are built here from the defaults; values set later by XAML or
        /// bindings run their change handlers, which rebuild them again.
        /// </summary>
        public DateAndTimePicker()
            {
            UpdateHeaders();
            HeaderText = "Date Picker";
            // SelectionChanged is attached only while the picker is open, so wheel selection
            // writes to Date only between Opened and Closed.
            Opened += DateAndTimePicker_Opened;
            Closed += DateAndTimePicker_Closed;
            UpdateColumns();
            ShowFooter = true;
            ShowHeader = true;
            ShowColumnHeader = true;
            }

        /// <summary>
        /// Detaching on close means any SelectionChanged raised while closed, including one that
        /// follows a programmatic SelectedItem, does not reach Date.
        /// </summary>
        private void DateAndTimePicker_Closed(object sender, EventArgs e)
            {
            SelectionChanged -= DateAndTimePicker_SelectionChanged;
            }

        /// <summary>
        /// Paired with the Closed handler; each open adds the handler once and each close removes
        /// it again.
        /// </summary>
        private void DateAndTimePicker_Opened(object sender, EventArgs e)
            {
            SelectionChanged += DateAndTimePicker_SelectionChanged;
            }

        /// <summary>
        /// Reads the current row as a list holding one string per visible column, in the order set
        /// by UpdateColumns, and turns it into a new Date.
        /// </summary>
        private void DateAndTimePicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            var list = SelectedItem as IList;
            if (list == null)
                return;
            switch (PickerType)
                {
                case PickerType.DateAndTime:
                    // Rows shorter than the column count for the mode are skipped, so a partly
                    // filled selection never reaches the parsers.
                    if (list.Count >= 5)
                        UpdateSelectedDate(list[0].ToString(), list[1].ToString(), list[2].ToString(), list[3].ToString(), list[4].ToString());
                    break;
                case PickerType.Date:
                    if (list.Count >= 3)
                        UpdateSelectedDate(list[0].ToString(), list[1].ToString(), list[2].ToString());
                    break;
                case PickerType.Time:
                    if (list.Count >= 2)
                        UpdateSelectedDate(list[0].ToString(), list[1].ToString());
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
                }
            // A new year or month can change which months are allowed and how many days the month
            // has, so the lists are rebuilt even when Date did not change.
            UpdateColumns();
            }
        private void DateAndTimePicker_OkClicked(object sender, SelectionChangedEventArgs e)
            {
            switch (PickerType)
                {
                case PickerType.DateAndTime:
                    UpdateSelectedDate((SelectedItem as IList)[0].ToString(), (SelectedItem as IList)[1].ToString(), (SelectedItem as IList)[2].ToString(), (SelectedItem as IList)[3].ToString(), (SelectedItem as IList)[4].ToString());
                    break;
                case PickerType.Date:
                    UpdateSelectedDate((SelectedItem as IList)[0].ToString(), (SelectedItem as IList)[1].ToString(), (SelectedItem as IList)[2].ToString());
                    break;
                case PickerType.Time:
                    UpdateSelectedDate((SelectedItem as IList)[0].ToString(), (SelectedItem as IList)[1].ToString());
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
                }
            UpdateColumns();
            }


        private void DateAndTimePicker_CancelClicked(object sender, SelectionChangedEventArgs e)
            {
            Date = _dateAtOpen;
            UpdateColumns();
            }






        public PickerType PickerType
            {
            get => (PickerType) GetValue(PickerTypeProperty);
            set => SetValue(PickerTypeProperty, value);
            }

        static void OnPickerTypePropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            (bindable as DateAndTimePicker)?.UpdateHeaders();
            (bindable as DateAndTimePicker)?.UpdateColumns();
            }

        public DateTime Date
            {
            get => (DateTime) GetValue(DateProperty);
            set => SetValue(DateProperty, value);
            }

        /// <summary>
        /// Rebuilds the columns first so the new Date's strings exist in the item lists, then
        /// selects them with UpdateSelectedRow.
        /// </summary>
        static void OnDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            // Equal values return at once, which ends the feedback loop when UpdateSelectedDate
            // sets a Date the row already shows.
            if (((DateTime) newValue).CompareTo(oldValue) == 0)
                return;
            (bindable as DateAndTimePicker)?.UpdateColumns();
            (bindable as DateAndTimePicker)?.UpdateSelectedRow();
            }

        public DateTime MinimumDate
            {
            get => (DateTime) GetValue(MinimumDateProperty);
            set => SetValue(MinimumDateProperty, value);
            }

        /// <summary>
        /// Rebuilds the year, month and day ranges for the new bound; Date itself is not changed
        /// here.
        /// </summary>
        static void OnMinimumDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            (bindable as DateAndTimePicker)?.UpdateColumns();
            }

        public DateTime MaximumDate
            {
            get => (DateTime) GetValue(MaximumDateProperty);
            set => SetValue(MaximumDateProperty, value);
            }

        /// <summary>
        /// Same as for the lower bound: only the column ranges are rebuilt.
        /// </summary>
        static void OnMaximumDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            (bindable as DateAndTimePicker)?.UpdateColumns();
            }

        public string Header
            {
            get => (string) GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
            }

        /// <summary>
        /// Copies the new text into SfPicker's HeaderText, skipping the write when the value is
        /// equal.
        /// </summary>
        static void OnHeaderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            if (newValue.Equals(oldValue))
                return;
            (bindable as DateAndTimePicker).HeaderText = (string) newValue;
            }

        public string YearHeader
            {
            get => (string) GetValue(YearHeaderProperty);
            set => SetValue(YearHeaderProperty, value);
            }

        /// <summary>
        /// Any of the five column header texts changing recreates the whole header list through
        /// UpdateHeaders; the same holds for the month, day, hour and minute handlers below.
        /// </summary>
        static void OnYearHeaderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            if (newValue.Equals(oldValue))
                return;
            (bindable as DateAndTimePicker)?.UpdateHeaders();
            }

        public int YearInterval
            {
            get => (int) GetValue(YearIntervalProperty);
            set => SetValue(YearIntervalProperty, value);
            }

        /// <summary>
        /// A changed step changes the items in that column, so all columns are rebuilt; the other
        /// interval handlers do the same.
        /// </summary>
        static void OnYearIntervalPropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            (bindable as DateAndTimePicker)?.UpdateColumns();
            }

        public string MonthHeader
            {
            get => (string) GetValue(MonthHeaderProperty);
            set => SetValue(MonthHeaderProperty, value);
            }

        static void OnMonthHeaderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            if (newValue.Equals(oldValue))
                return;
            (bindable as DateAndTimePicker)?.UpdateHeaders();
            }

        public int MonthInterval
            {
            get => (int) GetValue(MonthIntervalProperty);
            set => SetValue(MonthIntervalProperty, value);
            }

        static void OnMonthIntervalPropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            (bindable as DateAndTimePicker)?.UpdateColumns();
            }

        public string DayHeader
            {
            get => (string) GetValue(DayHeaderProperty);
            set => SetValue(DayHeaderProperty, value);
            }

        static void OnDayHeaderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            if (newValue.Equals(oldValue))
                return;
            (bindable as DateAndTimePicker)?.UpdateHeaders();
            }

        public int DayInterval
            {
            get => (int) GetValue(DayIntervalProperty);
            set => SetValue(DayIntervalProperty, value);
            }

        static void OnDayIntervalPropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            (bindable as DateAndTimePicker)?.UpdateColumns();
            }

        public string HourHeader
            {
            get => (string) GetValue(HourHeaderProperty);
            set => SetValue(HourHeaderProperty, value);
            }

        static void OnHourHeaderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            if (newValue.Equals(oldValue))
                return;
            (bindable as DateAndTimePicker)?.UpdateHeaders();
            }

        public int HourInterval
            {
            get => (int) GetValue(HourIntervalProperty);
            set => SetValue(HourIntervalProperty, value);
            }

        static void OnHourIntervalPropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            (bindable as DateAndTimePicker)?.UpdateColumns();
            }

        public string MinuteHeader
            {
            get => (string) GetValue(MinuteHeaderProperty);
            set => SetValue(MinuteHeaderProperty, value);
            }

        static void OnMinuteHeaderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            if (newValue.Equals(oldValue))
                return;
            (bindable as DateAndTimePicker)?.UpdateHeaders();
            }

        public int MinuteInterval
            {
            get => (int) GetValue(MinuteIntervalProperty);
            set => SetValue(MinuteIntervalProperty, value);
            }

        static void OnMinuteIntervalPropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            (bindable as DateAndTimePicker)?.UpdateColumns();
            }

        /// <summary>
        /// Re-entrancy guard for UpdateColumns: while a rebuild is running, nested calls (such as
        /// those reached through a Date change) return without rebuilding.
        /// </summary>
        bool updating;

        /// <summary>
        /// Builds the column header texts in the same order as UpdateColumns builds the columns, so
        /// each header sits above its own wheel.
        /// </summary>
        void UpdateHeaders()
            {
            var output = new ObservableCollection<string>();
            switch (PickerType)
                {
                case PickerType.DateAndTime:
                    output.Add(YearHeader);
                    output.Add(MonthHeader);
                    output.Add(DayHeader);
                    output.Add(HourHeader);
                    output.Add(MinuteHeader);
                    break;
                case PickerType.Date:
                    output.Add(YearHeader);
                    output.Add(MonthHeader);
                    output.Add(DayHeader);
                    break;
                case PickerType.Time:
                    output.Add(HourHeader);
                    output.Add(MinuteHeader);
                    break;
                default:
                    // Reached only for a PickerType value outside the three named members.
                    throw new ArgumentOutOfRangeException();
                }
            ColumnHeaderText = output;
            }

        /// <summary>
        /// Lists years as plain, unpadded numbers, matching how UpdateSelectedRow and the
        /// UpdateSelectedDate overloads format the year.
        /// </summary>
        ObservableCollection<string> GetYears()
            {
            var output = new ObservableCollection<string>();
            // A new NumberFormatInfo formats without the current culture, so digits stay ASCII and
            // match the parsing done with the same kind of object.
            for (var i = MinimumDate.Year; i <= MaximumDate.Year; i += YearInterval)
                output.Add(i.ToString(new NumberFormatInfo()));
            return output;
            }

        /// <summary>
        /// Limits the months to the bounds only when Date is in the bound's year; in any other year
        /// all twelve are listed.
        /// </summary>
        ObservableCollection<string> GetMonths()
            {
            var output = new ObservableCollection<string>();
            var start = 1;
            var end = 12;
            // With MinimumDate in March of Date's year the list starts at 03; with a step of 2 it
            // is 03, 05, 07, 09, 11.
            if (MinimumDate.Year == Date.Year)
                start = MinimumDate.Month;
            if (MaximumDate.Year == Date.Year)
                end = MaximumDate.Month;
            for (var i = start; i <= end; i += MonthInterval)
                output.Add(i.ToString(new NumberFormatInfo()).PadLeft(2, '0'));
            return output;
            }

        /// <summary>
        /// Lists the days of Date's month, cut at MinimumDate or MaximumDate when Date's year and
        /// month reach those bounds.
        /// </summary>
        ObservableCollection<string> GetDays()
            {
            var output = new ObservableCollection<string>();
            var start = 1;
            var end = DateTime.DaysInMonth(Date.Year, Date.Month);
            // With MinimumDate on 15 March and Date in March of the same year, the list is 15
            // through 31; a Date month earlier than the bound's month also uses the bound's month
            // length.
            if (MinimumDate.Year == Date.Year && MinimumDate.Month >= Date.Month)
                {
                start = MinimumDate.Day;
                end = DateTime.DaysInMonth(Date.Year, MinimumDate.Month);
                }
            // With MaximumDate on 1 January and Date in that January, end becomes 1, so the column
            // holds the single item 01.
            if (MaximumDate.Year == Date.Year && MaximumDate.Month <= Date.Month)
                {
                end = MaximumDate.Day;
                }
            for (var i = start; i <= end; i += DayInterval)
                output.Add(i.ToString(new NumberFormatInfo()).PadLeft(2, '0'));
            return output;
            }

        /// <summary>
        /// Hours run 00 to 23, zero-padded to match the strings UpdateSelectedRow selects.
        /// </summary>
        ObservableCollection<string> GetHours()
            {
            var output = new ObservableCollection<string>();
            for (var i = 0; i <= 23; i += HourInterval)
                output.Add(i.ToString(new NumberFormatInfo()).PadLeft(2, '0'));
            return output;
            }

        /// <summary>
        /// Minutes run 00 to 59, zero-padded like the hours.
        /// </summary>
        ObservableCollection<string> GetMinutes()
            {
            var output = new ObservableCollection<string>();
            for (var i = 0; i <= 59; i += MinuteInterval)
                output.Add(i.ToString(new NumberFormatInfo()).PadLeft(2, '0'));
            return output;
            }

        /// <summary>
        /// Replaces ItemsSource with one string list per visible column, built from the current
        /// Date, bounds and intervals.
        /// </summary>
        void UpdateColumns()
            {
            if (updating)
                return;
            try
                {
                // The flag is set before any getter runs, so a Date change raised during the
                // rebuild cannot start a second rebuild on top of this one.
                updating = true;
                var output = new ObservableCollection<object>();
                ObservableCollection<string> days = null;
                switch (PickerType)
                    {
                    case PickerType.DateAndTime:
                        output.Add(GetYears());
                        output.Add(GetMonths());
                        output.Add(GetDays());
                        output.Add(GetHours());
                        output.Add(GetMinutes());
                        break;
                    case PickerType.Date:
                        output.Add(GetYears());
                        output.Add(GetMonths());
                        // In Date-only mode the day list is built first so its size picks the path
                        // below: more than one day is added in the normal way.
                        days = GetDays();
                        if (days.Count > 1)
                            output.Add(GetDays());
                        break;
                    case PickerType.Time:
                        output.Add(GetHours());
                        output.Add(GetMinutes());
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                    }
                // Assigning a new collection makes the picker read the new set of columns.
                ItemsSource = output;
                // The single-day case, such as 1 January of the default maximum year, adds the day
                // column only after the first assignment and then resets ItemsSource to null and
                // back so the picker reads the third column.
                if (PickerType == PickerType.Date && days?.Count == 1)
                    {
                    output.Add(days);
                    var source = ItemsSource;
                    ItemsSource = null;
                    ItemsSource = source;
                    }
                }
            catch
                {
                }
            finally
                {
                // Cleared in finally, and exceptions in the rebuild are discarded, so the next
                // call can still run.
                updating = false;
                }
            }

        /// <summary>
        /// Time-only parse: keeps Date's year, month, day, second and Kind and replaces the hour
        /// and minute; fractions of a second are dropped by the new DateTime.
        /// </summary>
        void UpdateSelectedDate(string hour, string minute)
            {
            // Returns if the row already shows Date's hour and minute, so no new Date is set and
            // the change handler does not run again.
            if (Date.Hour.ToString(new NumberFormatInfo()).PadLeft(2, '0') == hour && Date.Minute.ToString(new NumberFormatInfo()).PadLeft(2, '0') == minute)
                return;
            Date = new DateTime(Date.Year, Date.Month, Date.Day, Convert.ToInt32(hour, new NumberFormatInfo()), Convert.ToInt32(minute, new NumberFormatInfo()), Date.Second, Date.Kind);
            }

        /// <summary>
        /// Date-only parse: keeps Date's hour, minute, second and Kind and replaces the year, month
        /// and day.
        /// </summary>
        void UpdateSelectedDate(string year, string month, string day)
            {
            // The year is compared unpadded and month and day zero-padded, in the same form the
            // columns use.
            if (Date.Year.ToString(new NumberFormatInfo()) == year && Date.Month.ToString(new NumberFormatInfo()).PadLeft(2, '0') == month && Date.Day.ToString(new NumberFormatInfo()).PadLeft(2, '0') == day)
                return;
            var hour = Date.Hour;
            var minute = Date.Minute;
            var second = Date.Second;
            // Clamps the day to the chosen month: with Date on the 31st and month 02 picked in a
            // non-leap year, 28 is less than 31, so day becomes 28 before the new DateTime is
            // built.
            var daysInMonth = DateTime.DaysInMonth(Convert.ToInt32(year, new NumberFormatInfo()), Convert.ToInt32(month, new NumberFormatInfo()));
            if (daysInMonth < Convert.ToInt32(day, new NumberFormatInfo()))
                day = daysInMonth.ToString(new NumberFormatInfo());
            // Without that clamp, building a DateTime for a day the month lacks would throw.
            Date = new DateTime(Convert.ToInt32(year, new NumberFormatInfo()), Convert.ToInt32(month, new NumberFormatInfo()), Convert.ToInt32(day, new NumberFormatInfo()), hour, minute, second, Date.Kind);
            }

        /// <summary>
        /// Full parse for the five-column mode: replaces every part except the second and Kind.
        /// </summary>
        void UpdateSelectedDate(string year, string month, string day, string hour, string minute)
            {
            // All five parts must match for the early return; any single differing wheel sets a
            // new Date.
            if (Date.Year.ToString(new NumberFormatInfo()) == year && Date.Month.ToString(new NumberFormatInfo()).PadLeft(2, '0') == month && Date.Day.ToString(new NumberFormatInfo()).PadLeft(2, '0') == day && Date.Hour.ToString(new NumberFormatInfo()).PadLeft(2, '0') == hour && Date.Minute.ToString(new NumberFormatInfo()).PadLeft(2, '0') == minute)
                return;
            var second = Date.Second;
            // Applies the same day clamp as the date-only overload, so a day missing from the new
            // month moves to that month's last day.
            var daysInMonth = DateTime.DaysInMonth(Convert.ToInt32(year, new NumberFormatInfo()), Convert.ToInt32(month, new NumberFormatInfo()));
            if (daysInMonth < Convert.ToInt32(day, new NumberFormatInfo()))
                day = daysInMonth.ToString(new NumberFormatInfo());
            Date = new DateTime(Convert.ToInt32(year, new NumberFormatInfo()), Convert.ToInt32(month, new NumberFormatInfo()), Convert.ToInt32(day, new NumberFormatInfo()), Convert.ToInt32(hour, new NumberFormatInfo()), Convert.ToInt32(minute, new NumberFormatInfo()), second, Date.Kind);
            }

        void ValidateDate()
            {
            if (Date < MinimumDate)
                Date = MinimumDate;
            if (Date > MaximumDate)
                Date = MaximumDate;
            }

        /// <summary>
        /// Builds the selected row from Date in the exact text form of the column items, so each
        /// value can be found in its column's list.
        /// </summary>
        void UpdateSelectedRow()
            {
            var output = new ObservableCollection<object>();
            switch (PickerType)
                {

                case PickerType.DateAndTime:
                    output.Add(Date.Year.ToString(new NumberFormatInfo()));
                    output.Add(Date.Month.ToString(new NumberFormatInfo()).PadLeft(2, '0'));
                    output.Add(Date.Day.ToString(new NumberFormatInfo()).PadLeft(2, '0'));
                    output.Add(Date.Hour.ToString(new NumberFormatInfo()).PadLeft(2, '0'));
                    output.Add(Date.Minute.ToString(new NumberFormatInfo()).PadLeft(2, '0'));
                    break;
                case PickerType.Date:
                    output.Add(Date.Year.ToString(new NumberFormatInfo()));
                    output.Add(Date.Month.ToString(new NumberFormatInfo()).PadLeft(2, '0'));
                    output.Add(Date.Day.ToString(new NumberFormatInfo()).PadLeft(2, '0'));
                    break;
                case PickerType.Time:
                    output.Add(Date.Hour.ToString(new NumberFormatInfo()).PadLeft(2, '0'));
                    output.Add(Date.Minute.ToString(new NumberFormatInfo()).PadLeft(2, '0'));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
                }
            // The list holds one entry per visible column, in the same order as UpdateColumns and
            // UpdateHeaders.
            SelectedItem = output;
            }
        }
    }
