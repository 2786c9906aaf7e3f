// Stands in for Syncfusion's grid columns.
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public enum ColumnSizer
    {
        None,
        Star
    }

    public class GridColumn : BindableObject
    {
        public static readonly BindableProperty MappingNameProperty = BindableProperty.Create(nameof(MappingName), typeof(string), typeof(GridColumn), null);
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(GridColumn), null);

        /// <summary>Name of the row property the column shows.</summary>
        public string MappingName
        {
            get => (string)GetValue(MappingNameProperty);
            set => SetValue(MappingNameProperty, value);
        }

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        /// <summary>Fixed width; NaN lets the grid's sizer choose.</summary>
        public double Width { get; set; } = double.NaN;

        public ColumnSizer ColumnSizer { get; set; }

        /// <summary>Width given by the grid's last sizing.</summary>
        public double ActualWidth { get; internal set; }
    }

    public class GridTextColumn : GridColumn
    {
    }
}
