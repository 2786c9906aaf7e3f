/*
 * Builds Syncfusion chart series for this tabbed page, each bound to the same item properties:
 * Date and Value give the points, Values the items source, Id the label and IsShown the
 * visibility. The marked line and column series attach to the axis resource keyed "YAxis1", which
 * FindResource finds by walking up from Chart1 and then falling back to application resources.
 */
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;

namespace PeldaVex.LogView.Mobile.StandardLogger
{
    public partial class Tabbed : TabbedPage
    {
        private object CreateMarkedLineSeries()
        {
            var series = new FastLineSeries
            {
                XBindingPath = "Date",
                YBindingPath = "Value"
            };
            series.SetBinding(ChartSeries.ItemsSourceProperty, "Values");
            series.SetBinding(ChartSeries.LabelProperty, "Id");
            series.ShowTrackballInfo = true;
            series.EnableDataPointSelection = true;
            series.SetBinding(ChartSeries.IsVisibleProperty, "IsShown");
            // The as-cast yields null when no resource has this key or it is not a RangeAxisBase.
            series.YAxis = FindResource("YAxis1") as RangeAxisBase;
            // Draws a 5 by 5 hexagon at each point, coloured from the series palette, with no text
            // label.
            series.DataMarker = new ChartDataMarker
            {
                ShowLabel = false,
                ShowMarker = true,
                MarkerType = DataMarkerType.Hexagon,
                MarkerHeight = 5d,
                MarkerWidth = 5d,
                UseSeriesPalette = true
            };
            return series;
        }

        private object CreateColumnSeries()
        {
            var series = new ColumnSeries
            {
                XBindingPath = "Date",
                YBindingPath = "Value"
            };
            series.SetBinding(ChartSeries.ItemsSourceProperty, "Values");
            series.SetBinding(ChartSeries.LabelProperty, "Id");
            series.ShowTrackballInfo = true;
            series.SetBinding(ChartSeries.IsVisibleProperty, "IsShown");
            series.YAxis = FindResource("YAxis1") as RangeAxisBase;
            return series;
        }

        private object CreateHiddenLineSeries()
        {
            // Zero stroke width draws no line, yet the series still offers trackball info; unlike
            // the others it sets no YAxis.
            var series = new FastLineSeries
            {
                XBindingPath = "Date",
                YBindingPath = "Value",
                StrokeWidth = 0d
            };
            series.SetBinding(ChartSeries.ItemsSourceProperty, "Values");
            series.SetBinding(ChartSeries.LabelProperty, "Id");
            series.ShowTrackballInfo = true;
            series.SetBinding(ChartSeries.IsVisibleProperty, "IsShown");
            return series;
        }

        private object FindResource(string key)
        {
            // The nearest element wins: if Chart1 and the page both hold "YAxis1", Chart1's value
            // is returned.
            for (Element element = Chart1; element != null; element = element.Parent)
            {
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
            }

            // The null-conditional check covers Application.Current being null.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue;
            }

            // Null means the key exists neither in the element chain nor in application resources.
            return null;
        }
    }
}
