/*
 * A content view that shows data either as a chart or as a grid, switched by a bindable flag.
 * Bindable properties carry the data in, and their static change callbacks cast the bindable
 * object back to this view and act on the chart and grid declared in its XAML. Replacing Data
 * empties the chart's series, setting RegisterData hooks the view's list-change event, and
 * ToggleDataDisplay flips which of the two controls is visible. The constructor binds the XAML
 * layout root to this instance so inner bindings read these properties.
 */
using System;
using System.ComponentModel;
using System.Data;
using Syncfusion.SfChart.XForms;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile.Controls
{
    /// <summary>
    /// A date and value pair, shaped as one point of a date-based chart series.
    /// </summary>
    public class DataPoint {
        public DateTime Date { get; set; }
        public Double Value { get; set; }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataDisplay : ContentView
    {
        /// <summary>
        /// Binds two-way by default, so a change made inside the control can flow back to the bound
        /// source; DataChanged runs on each new value.
        /// </summary>
        public static readonly BindableProperty DataProperty = BindableProperty.Create(
            "Data",
            typeof(DataSet),
            typeof(DataDisplay),
            null,
            BindingMode.TwoWay, null, DataChanged);

        public DataSet Data { 
            get { return (DataSet)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        /// <summary>
        /// Only clears the chart's series; any exception, such as the cast yielding null, is caught
        /// and ignored so it never escapes the property setter.
        /// </summary>
        private static void DataChanged(BindableObject bindableObject, object oldValue, object newValue) {
            try
            {
                DataDisplay dd = (bindableObject as DataDisplay);
                dd.Chart1.Series.Clear();
            }
            catch (Exception ex) { };
        }

        public static readonly BindableProperty RegisterDataProperty = BindableProperty.Create(
            "RegisterData",
            typeof(DataView),
            typeof(DataDisplay),
            null,
            BindingMode.OneWay, null, RegisterDataChanged);

        public DataView RegisterData
        {
            get { return (DataView)GetValue(RegisterDataProperty); }
            set { SetValue(RegisterDataProperty, value); }
        }

        private static void RegisterDataChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            try
            {
                DataDisplay dd = (bindableObject as DataDisplay);

                // The property is read after it has been set, so this is the new view; if it is
                // null, the resulting exception is swallowed by the catch below.
                dd.RegisterData.ListChanged += (dd.RegisterData_ListChanged);
            }
            catch (Exception ex) { };
        }

        private void RegisterData_ListChanged(object sender, ListChangedEventArgs e)
        {
            
        }

        public static readonly BindableProperty RegisterDataTableProperty = BindableProperty.Create(
            "RegisterDataTable",
            typeof(DataTable),
            typeof(DataDisplay),
            null,
            BindingMode.OneWay, null, RegisterDataTableChanged);

        public DataTable RegisterDataTable
        {
            get { return (DataTable)GetValue(RegisterDataTableProperty); }
            set { SetValue(RegisterDataTableProperty, value); }
        }

        private static void RegisterDataTableChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            try
            {
            }
            catch (Exception ex) { };
        }

        /// <summary>
        /// Defaults to false; the change callback does not run for the default value, so visibility
        /// comes from the XAML until the value first changes.
        /// </summary>
        public static readonly BindableProperty ToggleDataDisplayProperty = BindableProperty.Create(
            "ToggleDataDisplay",
            typeof(bool),
            typeof(DataDisplay),
            false,
            BindingMode.Default, null, ToggleDataDisplayChanged);

        public bool ToggleDataDisplay {
            get { return (bool)GetValue(ToggleDataDisplayProperty); }
            set { SetValue(ToggleDataDisplayProperty, value); }
        }

        private static void ToggleDataDisplayChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            DataDisplay dd = (bindableObject as DataDisplay);

            // Keeps the two controls mutually exclusive: true shows the chart and hides the grid,
            // false does the reverse.
            dd.Chart1.IsVisible = (bool)newValue;
            dd.Grid1.IsVisible = !((bool)newValue);
        }

        public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(
            propertyName: "ItemSource",
            returnType: typeof(object),
            declaringType: typeof(DataDisplay),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: RegisterDataTableChanged);

        public object ItemSource
        {
            get { return GetValue(ItemSourceProperty); }
            set { SetValue(ItemSourceProperty, value); }
        }

        public ChartSeriesCollection dateChartSeries { get; set; } = new ChartSeriesCollection();

        public DataDisplay()
        {
            InitializeComponent();

            // Bindings inside the XAML resolve against this control's own properties, while the
            // control's own BindingContext is left for its parent to set.
            LayoutRoot.BindingContext = this;
            Grid1.EnableDataVirtualization = true;
            Grid1.AutoGeneratingColumn += SfDataGrid_OnAutoGeneratingColumn;
        }

        private void SfDataGrid_OnAutoGeneratingColumn(object sender, AutoGeneratingColumnEventArgs e)
        {
        }


        void Button_OnClicked(object sender, System.EventArgs e)
        {
            // Makes the grid re-read its items and redraw.
            Grid1.Refresh();
        }

    }
}
