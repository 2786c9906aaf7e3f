/*
 * Presents a Syncfusion SfPicker as a five-column year, month, day, hour and minute selector bound
 * to one DateTime. Bindable properties hold the date, its bounds, the header texts and the step
 * intervals, and their change callbacks rebuild either the column headers or the column item
 * lists. While the picker is open, a user selection is turned back into Date. Each Date change
 * rebuilds the columns, because the month and day lists depend on Date's year and month, and then
 * writes Date back as the selected row. All of these paths rely on the same column order and the
 * same string formatting of each field.
 */
using System;
using System.Collections.ObjectModel;
using Syncfusion.SfPicker.XForms;
using Xamarin.Forms;

namespace PeldaVex.Mobile.Common.SfExt
{
    /// <summary>
    /// Keeps no state of its own beyond the bindable properties. The base picker's ItemsSource,
    /// SelectedItem, ColumnHeaderText and HeaderText are rewritten from those properties whenever
    /// they change.
    /// </summary>
    internal class DateAndTimePicker : SfPicker
    {
        /// <summary>
        /// Two-way, so a picked value flows back to a bound source. The default DateTime.Now is
        /// read once, when the static field initializes. Every instance that never sets Date
        /// therefore starts at that same moment, not at its own creation time.
        /// </summary>
        public static readonly BindableProperty DateProperty = BindableProperty.Create(propertyName: nameof(Date),
            returnType: typeof(DateTime), declaringType: typeof(DateAndTimePicker), defaultValue: DateTime.Now,
            defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnDatePropertyChanged);

        /// <summary>
        /// This default is also computed once at type initialization: January 1 of the year 25
        /// years back. Together with the maximum default it gives 51 year rows at interval 1.
        /// </summary>
        public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create(
            propertyName: nameof(MinimumDate), returnType: typeof(DateTime), declaringType: typeof(DateAndTimePicker),
            defaultValue: new DateTime(DateTime.Now.AddYears(-25).Year, 1, 1), defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnMinimumDatePropertyChanged);

        /// <summary>
        /// The default is January 1 of the year 25 years ahead. A Date in that last year therefore
        /// sees only month 01, and in January only day 01.
        /// </summary>
        public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create(
            propertyName: nameof(MaximumDate), returnType: typeof(DateTime), declaringType: typeof(DateAndTimePicker),
            defaultValue: new DateTime(DateTime.Now.AddYears(25).Year, 1, 1), defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnMaximumDatePropertyChanged);

        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(propertyName: nameof(Header),
            returnType: typeof(string), declaringType: typeof(DateAndTimePicker), defaultValue: "Date Picker",
            defaultBindingMode: BindingMode.OneWay, propertyChanged: OnHeaderPropertyChanged);

        public static readonly BindableProperty YearHeaderProperty = BindableProperty.Create(
            propertyName: nameof(YearHeader), returnType: typeof(string), declaringType: typeof(DateAndTimePicker),
            defaultValue: "Year", defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnYearHeaderPropertyChanged);

        /// <summary>
        /// The interval properties are step sizes for their column loops, counted from each
        /// column's lower bound; they do not move the bounds themselves.
        /// </summary>
        public static readonly BindableProperty YearIntervalProperty = BindableProperty.Create(
            propertyName: nameof(YearInterval), returnType: typeof(int), declaringType: typeof(DateAndTimePicker),
            defaultValue: 1, defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnYearIntervalPropertyChanged);

        public static readonly BindableProperty MonthHeaderProperty = BindableProperty.Create(
            propertyName: nameof(MonthHeader), returnType: typeof(string), declaringType: typeof(DateAndTimePicker),
            defaultValue: "Month", defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnMonthHeaderPropertyChanged);

        public static readonly BindableProperty MonthIntervalProperty = BindableProperty.Create(
            propertyName: nameof(MonthInterval), returnType: typeof(int), declaringType: typeof(DateAndTimePicker),
            defaultValue: 1, defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnMonthIntervalPropertyChanged);

        public static readonly BindableProperty DayHeaderProperty = BindableProperty.Create(
            propertyName: nameof(DayHeader), returnType: typeof(string), declaringType: typeof(DateAndTimePicker),
            defaultValue: "Day", defaultBindingMode: BindingMode.OneWay, propertyChanged: OnDayHeaderPropertyChanged);

        public static readonly BindableProperty DayIntervalProperty = BindableProperty.Create(
            propertyName: nameof(DayInterval), returnType: typeof(int), declaringType: typeof(DateAndTimePicker),
            defaultValue: 1, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnDayIntervalPropertyChanged);

        public static readonly BindableProperty HourHeaderProperty = BindableProperty.Create(
            propertyName: nameof(HourHeader), returnType: typeof(string), declaringType: typeof(DateAndTimePicker),
            defaultValue: "Hour", defaultBindingMode: BindingMode.OneWay, propertyChanged: OnHourHeaderPropertyChanged);

        public static readonly BindableProperty HourIntervalProperty = BindableProperty.Create(
            propertyName: nameof(HourInterval), returnType: typeof(int), declaringType: typeof(DateAndTimePicker),
            defaultValue: 1, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnHourIntervalPropertyChanged);

        public static readonly BindableProperty MinuteHeaderProperty = BindableProperty.Create(
            propertyName: nameof(MinuteHeader), returnType: typeof(string), declaringType: typeof(DateAndTimePicker),
            defaultValue: "Minute", defaultBindingMode: BindingMode.OneWay, propertyChanged: OnMinuteHeaderPropertyChanged);

        public static readonly BindableProperty MinuteIntervalProperty = BindableProperty.Create(
            propertyName: nameof(MinuteInterval), returnType: typeof(int), declaringType: typeof(DateAndTimePicker),
            defaultValue: 1, defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnMinuteIntervalPropertyChanged);

        /// <summary>
        /// Headers and column lists are built from the defaults here, so the picker has content
        /// before any binding sets a property.
        /// </summary>
        public DateAndTimePicker()
        {
            this.UpdateHeaders();
            this.HeaderText = "Date Picker";

            // SelectionChanged is subscribed only between Opened and Closed. User selections are
            // therefore turned into Date only while the picker is shown, and a SelectedItem
            // written while it is closed is not read back through this handler.
            this.Opened += DateAndTimePicker_Opened;
            this.Closed += DateAndTimePicker_Closed;

            this.UpdateColums();

            this.ShowFooter = true;
            this.ShowHeader = true;
            this.ShowColumnHeader = true;
        }

        private void DateAndTimePicker_Closed(object sender, EventArgs e)
        {
            this.SelectionChanged -= DateAndTimePicker_SelectionChanged;
        }

        private void DateAndTimePicker_Opened(object sender, EventArgs e)
        {
            this.SelectionChanged += DateAndTimePicker_SelectionChanged;
        }

        private void DateAndTimePicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is read as a list of five strings in the column order that UpdateColums
            // builds: year, month, day, hour, minute.
            UpdateSelectedDate((this.SelectedItem as System.Collections.IList)[0].ToString(),
            (this.SelectedItem as System.Collections.IList)[1].ToString(),
            (this.SelectedItem as System.Collections.IList)[2].ToString(),
            (this.SelectedItem as System.Collections.IList)[3].ToString(),
            (this.SelectedItem as System.Collections.IList)[4].ToString());
            // Rebuilds the columns again so the month and day lists match the newly chosen year
            // and month. For example, moving into the minimum year trims the months before
            // MinimumDate.Month.
            this.UpdateColums();
        }

        public DateTime Date
        {
            get { return (DateTime)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        private static void OnDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The boxed old and new values are compared with CompareTo, so assigning the same
            // DateTime again neither rebuilds the columns nor resets the selection.
            if (((DateTime)newValue).CompareTo(oldValue) == 0) return;
            (bindable as DateAndTimePicker)?.UpdateColums();
            (bindable as DateAndTimePicker)?.UpdateSelectedRow();
        }

        public DateTime MinimumDate
        {
            get { return (DateTime)GetValue(MinimumDateProperty); }
            set { SetValue(MinimumDateProperty, value); }
        }

        /// <summary>
        /// Only the column lists are rebuilt; Date itself is not moved into the new range here.
        /// </summary>
        private static void OnMinimumDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as DateAndTimePicker)?.UpdateColums();
        }

        public DateTime MaximumDate
        {
            get { return (DateTime)GetValue(MaximumDateProperty); }
            set { SetValue(MaximumDateProperty, value); }
        }

        private static void OnMaximumDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as DateAndTimePicker)?.UpdateColums();
        }

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        private static void OnHeaderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Unlike the other header callbacks, this one writes the picker's title text, not a
            // column header.
            if (newValue.Equals(oldValue)) return;
            (bindable as DateAndTimePicker).HeaderText = (string)newValue;
        }

        public string YearHeader
        {
            get { return (string)GetValue(YearHeaderProperty); }
            set { SetValue(YearHeaderProperty, value); }
        }

        /// <summary>
        /// A change to any of the five header texts rebuilds the whole ColumnHeaderText, since one
        /// collection holds all five.
        /// </summary>
        private static void OnYearHeaderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue.Equals(oldValue)) return;
            (bindable as DateAndTimePicker)?.UpdateHeaders();
        }

        public int YearInterval
        {
            get { return (int)GetValue(YearIntervalProperty); }
            set { SetValue(YearIntervalProperty, value); }
        }

        /// <summary>
        /// A new step changes which values a column offers, so the whole ItemsSource is rebuilt.
        /// </summary>
        private static void OnYearIntervalPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as DateAndTimePicker)?.UpdateColums();
        }

        public string MonthHeader
        {
            get { return (string)GetValue(MonthHeaderProperty); }
            set { SetValue(MonthHeaderProperty, value); }
        }
        private static void OnMonthHeaderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue.Equals(oldValue)) return;
            (bindable as DateAndTimePicker)?.UpdateHeaders();
        }

        public int MonthInterval
        {
            get { return (int)GetValue(MonthIntervalProperty); }
            set { SetValue(MonthIntervalProperty, value); }
        }

        private static void OnMonthIntervalPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as DateAndTimePicker)?.UpdateColums();
        }

        public string DayHeader
        {
            get { return (string)GetValue(DayHeaderProperty); }
            set { SetValue(DayHeaderProperty, value); }
        }

        private static void OnDayHeaderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue.Equals(oldValue)) return;
            (bindable as DateAndTimePicker)?.UpdateHeaders();
        }

        public int DayInterval
        {
            get { return (int)GetValue(DayIntervalProperty); }
            set { SetValue(DayIntervalProperty, value); }
        }

        private static void OnDayIntervalPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as DateAndTimePicker)?.UpdateColums();
        }

        public string HourHeader
        {
            get { return (string)GetValue(HourHeaderProperty); }
            set { SetValue(HourHeaderProperty, value); }
        }

        private static void OnHourHeaderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue.Equals(oldValue)) return;
            (bindable as DateAndTimePicker)?.UpdateHeaders();
        }

        public int HourInterval
        {
            get { return (int)GetValue(HourIntervalProperty); }
            set { SetValue(HourIntervalProperty, value); }
        }

        private static void OnHourIntervalPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as DateAndTimePicker)?.UpdateColums();
        }

        public string MinuteHeader
        {
            get { return (string)GetValue(MinuteHeaderProperty); }
            set { SetValue(MinuteHeaderProperty, value); }
        }

        private static void OnMinuteHeaderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue.Equals(oldValue)) return;
            (bindable as DateAndTimePicker)?.UpdateHeaders();
        }

        public int MinuteInterval
        {
            get { return (int)GetValue(MinuteIntervalProperty); }
            set { SetValue(MinuteIntervalProperty, value); }
        }

        private static void OnMinuteIntervalPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as DateAndTimePicker)?.UpdateColums();
        }

        /// <summary>
        /// The order here must match UpdateColums so that each header sits above its own column.
        /// </summary>
        private void UpdateHeaders()
        {
            ObservableCollection<string> headers = new ObservableCollection<string>();
            headers.Add(this.YearHeader);
            headers.Add(this.MonthHeader);
            headers.Add(this.DayHeader);
            headers.Add(this.HourHeader);
            headers.Add(this.MinuteHeader);

            this.ColumnHeaderText = headers;
        }

        private ObservableCollection<string> GetYears()
        {
            ObservableCollection<string> years = new ObservableCollection<string>();
            // Years run from the minimum year up to and including the maximum year. With minimum
            // Y, maximum Y+10 and interval 3, the column holds Y, Y+3, Y+6 and Y+9, so the maximum
            // year itself can be left out. Year strings are not padded, which matches
            // UpdateSelectedRow and UpdateSelectedDate.
            for (int i = this.MinimumDate.Year; i <= this.MaximumDate.Year; i += this.YearInterval)
            {
                years.Add(i.ToString());
            }

            return years;
        }

        private ObservableCollection<string> GetMonths()
        {
            ObservableCollection<string> months = new ObservableCollection<string>();
            var min = 1;
            var max = 12;
            // Months are cut only when Date lies in a boundary year. With MinimumDate in March of
            // Date's year the list starts at 03; in any year strictly between the bounds all
            // twelve months appear.
            if (this.MinimumDate.Year == this.Date.Year)
            {
                min = this.MinimumDate.Month;
            }
            if (this.MaximumDate.Year == this.Date.Year)
            {
                max = this.MaximumDate.Month;
            }

            // Values are padded to two digits so they match the strings UpdateSelectedRow writes.
            // With min 3 and interval 4 the list is 03, 07, 11.
            for (int i = min; i <= max; i += this.MonthInterval)
            {
                months.Add(i.ToString().PadLeft(2, '0'));
            }

            return months;
        }

        private ObservableCollection<string> GetDays()
        {
            ObservableCollection<string> days = new ObservableCollection<string>();

            int min = 1;
            // The upper end follows the length of Date's own month, for example 28 for February in
            // a non-leap year and 29 in a leap year.
            int max = DateTime.DaysInMonth(Date.Year, Date.Month);
            // The lower bound moves only when Date shares both year and month with MinimumDate;
            // the same rule applies below to MaximumDate.
            if (this.MinimumDate.Year == this.Date.Year)
            {
                if (this.MinimumDate.Month == this.Date.Month)
                {
                    min = this.MinimumDate.Day;
                }
            }
            if (this.MaximumDate.Year == this.Date.Year)
            {
                if (this.MaximumDate.Month == this.Date.Month)
                {
                    max = this.MaximumDate.Day;
                }
            }

            for (int i = min; i <= max; i += this.DayInterval)
            {
                days.Add(i.ToString().PadLeft(2, '0'));
            }

            return days;
        }

        /// <summary>
        /// Hours always span 00 to 23 and minutes 00 to 59, whatever MinimumDate and MaximumDate
        /// are, so the time of day is not bounded by them. An interval of 15 on minutes gives 00,
        /// 15, 30, 45.
        /// </summary>
        private ObservableCollection<string> GetHours()
        {
            ObservableCollection<string> hours = new ObservableCollection<string>();
            for (int i = 0; i <= 23; i += this.HourInterval)
            {
                hours.Add(i.ToString().PadLeft(2, '0'));
            }
            return hours;
        }

        private ObservableCollection<string> GetMinutes()
        {
            ObservableCollection<string> minutes = new ObservableCollection<string>();
            for (int i = 0; i <= 59; i += this.MinuteInterval)
            {
                minutes.Add(i.ToString().PadLeft(2, '0'));
            }
            return minutes;
        }

        /// <summary>
        /// Each inner collection becomes one picker column. The order year, month, day, hour,
        /// minute is the index order that SelectionChanged reads and UpdateSelectedRow writes.
        /// Months and days are derived from the current Date, so this must run after each Date
        /// change.
        /// </summary>
        private void UpdateColums()
        {
            ObservableCollection<Object> objectSource = new ObservableCollection<Object>();
            objectSource.Add(GetYears());
            objectSource.Add(GetMonths());
            objectSource.Add(GetDays());
            objectSource.Add(GetHours());
            objectSource.Add(GetMinutes());

            this.ItemsSource = objectSource;
        }

        /// <summary>
        /// Turns the five selected strings back into Date. The early return compares the selection
        /// with Date using the same padding as the columns, so a selection equal to Date does
        /// nothing. As a result, the row that UpdateSelectedRow writes back after a Date change
        /// causes no second assignment.
        /// </summary>
        private void UpdateSelectedDate(string year, string month, string day, string hour, string minute)
        {
            if (this.Date.Year.ToString() == year && this.Date.Month.ToString().PadLeft(2, '0') == month &&
                this.Date.Day.ToString().PadLeft(2, '0') == day &&
                this.Date.Hour.ToString().PadLeft(2, '0') == hour &&
                this.Date.Minute.ToString().PadLeft(2, '0') == minute) return;

            // Seconds have no column, so the current seconds value is carried over unchanged.
            int second = this.Date.Second;

            // The day is clamped to the length of the target month. With Date on day 31 and the
            // user switching the month to 02 in a non-leap year, DaysInMonth returns 28 and the
            // day becomes 28, so the DateTime constructor does not throw.
            int maxDays = DateTime.DaysInMonth(Convert.ToInt32(year), Convert.ToInt32(month));

            if (maxDays < Convert.ToInt32(day))
                day = maxDays.ToString();

            // Keeping Date.Kind preserves whether the value is local, UTC or unspecified.
            // Assigning Date fires OnDatePropertyChanged, which rebuilds the columns and resets
            // the selected row.
            this.Date = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day),
                Convert.ToInt32(hour), Convert.ToInt32(minute), second, this.Date.Kind);
        }

        private void ValidateDate()
        {
            if (this.Date < this.MinimumDate) this.Date = this.MinimumDate;
            if (this.Date > this.MaximumDate) this.Date = this.MaximumDate;
        }

        /// <summary>
        /// Writes Date back as the selected row, formatted exactly like the column items (unpadded
        /// year, every other field two digits), so each value matches an entry in its column.
        /// </summary>
        private void UpdateSelectedRow()
        {
            ObservableCollection<object> selectedRow = new ObservableCollection<object>();
            selectedRow.Add(this.Date.Year.ToString());
            selectedRow.Add(this.Date.Month.ToString().PadLeft(2, '0'));
            selectedRow.Add(this.Date.Day.ToString().PadLeft(2, '0'));
            selectedRow.Add(this.Date.Hour.ToString().PadLeft(2, '0'));
            selectedRow.Add(this.Date.Minute.ToString().PadLeft(2, '0'));
            this.SelectedItem = selectedRow;
        }
    }
}
