// Stands in for Syncfusion's grid columns.
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    /// <summary>
    /// The grid also offers Auto, LastColumnFill, SizeToCells and SizeToHeader, which this stub
    /// leaves out.
    /// </summary>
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

        public double Width { get; set; } = double.NaN;

        public ColumnSizer ColumnSizer { get; set; }
    }

    public class GridTextColumn : GridColumn
    {
    }
}
