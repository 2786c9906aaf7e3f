using PeldaVex.LogView.Mobile.Controls;
using Xamarin.Forms;

namespace PeldaVex.LogView.Mobile.StandardLogger
{
    /// <summary>
    /// The named elements that InitializeComponent (Tabbed.InitializeComponent.cs) sets, and the
    /// template loaders it names, each handing on to the piece that builds it: the Y axis 1 series
    /// (Tabbed.YAxis1Series.cs), the Y axis 2 series and register row (Tabbed.TemplateLoaders.cs),
    /// the switch rows and column header (Tabbed.RowTemplates.cs).
    /// </summary>
    public partial class Tabbed
    {
        private Tabbed StandardLogger;
        private Switch BarOrLine;
        private Switch BarOrLine2;
        private SfChartExt Chart1;
        private SfDataGridExt Grid1;

        private sealed partial class MarkedLineSeriesTemplate
        {
            internal object[] parentValues;
            internal Tabbed root;
        }

        private object[] ParentValues => new object[] { this };

        private object LoadFastSeriesTemplate() => CreateMarkedLineSeries();
        private object LoadBarTemplate() => CreateColumnSeries();
        private object LoadPointTemplate() => CreateHiddenLineSeries();
        private object LoadFastSeriesTemplate2() => new MarkedLineSeriesTemplate { parentValues = ParentValues, root = this }.LoadDataTemplate();
        private object LoadBarTemplate2() => new ColumnSeriesTemplate { parentValues = ParentValues, root = this }.LoadDataTemplate();
        private object LoadPointTemplate2() => new ThinLineSeriesTemplate { parentValues = ParentValues, root = this }.LoadDataTemplate();
        private object LoadRegisterTemplate() => new RegisterSelectionTemplate { parentValues = ParentValues, root = this }.LoadDataTemplate();
        private object LoadY1EmptyViewTemplate() => CreateNoReadoutLabel();
        private object LoadY1RegisterTemplate() => CreateY1RegisterToggle();
        private object LoadY2EmptyViewTemplate() => CreateNoReadoutLabel();
        private object LoadY2RegisterTemplate() => CreateY2RegisterToggle();
        private object LoadGridHeaderTemplate() => CreateGridHeaderColumn();
    }
}
