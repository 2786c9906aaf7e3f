using Caliburn.Micro.Xamarin.Forms;
using PeldaVex.LogView.Mobile.Controls;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;

namespace PeldaVex.LogView.Mobile.IntervalLogger
{
    /// <summary>
    /// The named elements that InitializeComponent (Tabbed.InitializeComponent.cs) sets, and the
    /// two row templates it uses that no other piece holds: the Y axis 2 register row and the
    /// table column header.
    /// </summary>
    public partial class Tabbed
    {
        private Tabbed IntervalLog;
        private Switch BarOrLine;
        private Switch BarOrLine2;
        private SfChartExt Chart1;
        private SfDataGridExt Grid1;

        private sealed partial class MarkedLineSeriesTemplate
        {
            internal object[] parentValues;
            internal Tabbed root;
        }

        /// <summary>
        /// The Y axis 1 row (GraphRegisterToggleTemplate) with 'false', so the register goes on Y
        /// axis 2.
        /// </summary>
        private sealed class Y2ItemTemplateLoader
        {
            internal object[] parentValues;
            internal Tabbed root;

            internal object LoadDataTemplate()
            {
                var layout = new StackLayout { Orientation = StackOrientation.Horizontal };
                var toggle = new Switch();
                toggle.SetBinding(Switch.IsToggledProperty, "Selected");
                toggle.SetValue(Message.AttachProperty, "[Event Toggled] = [Action ToggleGraphRegister($dataContext, $this.IsToggled, 'false')]");
                layout.Children.Add(toggle);
                var label = new Label();
                label.SetBinding(Label.TextProperty, "Id");
                layout.Children.Add(label);
                return layout;
            }
        }

        /// <summary>
        /// One table column per RegisterInfo: RegisterName picks the row field, RegisterTranslation
        /// heads the column.
        /// </summary>
        private sealed class GridHeaderTemplateLoader
        {
            internal object[] parentValues;
            internal Tabbed root;

            internal object LoadDataTemplate()
            {
                var column = new GridTextColumn { Width = 150, ColumnSizer = ColumnSizer.None };
                column.SetBinding(GridColumn.MappingNameProperty, "RegisterName");
                column.SetBinding(GridColumn.HeaderTextProperty, "RegisterTranslation");
                return column;
            }
        }
    }
}
