using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DateTimePicker : ContentView
    {
        /// <summary>
        /// Only the default is set here; the change callback is empty, so the inner picker follows
        /// this value solely through its XAML binding.
        /// </summary>
        public static readonly BindableProperty PickerTypeProperty = BindableProperty.Create("PickerType", typeof(PickerType), typeof(DateTimePicker), PickerType.DateAndTime, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnPickerTypePropertyChanged);
        /// <summary>
        /// TwoWay default lets a date chosen in the inner picker flow back to the page's bound
        /// model. The default is read once, when the type loads, not per instance.
        /// </summary>
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create("SelectedDate", typeof(DateTime), typeof(DateTimePicker), DateTime.Now, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnDatePropertyChanged);
        /// <summary>
        /// Default lower bound is January 1 of the year 25 years before type load, e.g. load in
        /// 2024 gives 1999-01-01.
        /// </summary>
        public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create("MinimumDate", typeof(DateTime), typeof(DateTimePicker), new DateTime(DateTime.Now.AddYears(-25).Year, 01, 01), defaultBindingMode: BindingMode.TwoWay);
        /// <summary>
        /// Default upper bound is January 1 of the year 25 years ahead, so dates later in that year
        /// cannot be picked unless this is overridden.
        /// </summary>
        public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create("MaximumDate", typeof(DateTime), typeof(DateTimePicker), new DateTime(DateTime.Now.AddYears(25).Year, 01, 01), defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create("Header", typeof(string), typeof(DateTimePicker), "Date Picker", defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnHeaderPropertyChanged);

        public DateTimePicker()
        {
            InitializeComponent();
        }

        public PickerType PickerType
        {
            set { SetValue(PickerTypeProperty, value); }
            get { return (PickerType)GetValue(PickerTypeProperty); }
        }

        // This method is invoked when Picker type is changed
        private static void OnPickerTypePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        public DateTime SelectedDate
        {
            set { SetValue(SelectedDateProperty, value); }
            get { return (DateTime)GetValue(SelectedDateProperty); }
        }

        //This method is invoked when Selected date value is changed. We can execute our logic over here.
        private static void OnDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        //This property allows us to limit the mininium date.
        public DateTime MinimumDate
        {
            set { SetValue(MinimumDateProperty, value); }
            get { return (DateTime)GetValue(MinimumDateProperty); }
        }

        //This property allows us to limit the maximum date.
        public DateTime MaximumDate
        {
            set { SetValue(MaximumDateProperty, value); }
            get { return (DateTime)GetValue(MaximumDateProperty); }
        }

        //This property allows us to add header for the Popup.
        public string Header
        {
            set { SetValue(HeaderProperty, value); }
            get { return (string)GetValue(HeaderProperty); }
        }

        // This method is invoked when Header value is changed.
        private static void OnHeaderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        void Button_OnClicked(object sender, EventArgs e)
        {
            // Toggling rather than setting true lets a second tap close a dialog that is still
            // open.
            Picker.IsOpen = !Picker.IsOpen;
        }
    }
}
