/*
 * Builds chart-series templates for a Syncfusion chart. Each template makes one series per bound
 * item: points come from the item's "Values" collection (X from Date, Y from Value), the label
 * from "Id" and visibility from "IsShown". The line and column templates take their "YAxis1" axis
 * from FindResource, which searches from Chart1 up the element tree and then the application
 * resources.
 */
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
namespace PeldaVex.LogView.Mobile.IntervalLogger
{
    public partial class Tabbed : global::Xamarin.Forms.TabbedPage {

        /// <summary>
        /// Line series with small diamond markers coloured from the series palette; its data points
        /// can be selected.
        /// </summary>
        private DataTemplate CreateLineSeriesTemplate() {
            return new DataTemplate(() => {
                var series = new FastLineSeries {
                    XBindingPath = "Date",
                    YBindingPath = "Value",
                    ShowTrackballInfo = true,
                    EnableDataPointSelection = true
                };
                series.SetBinding(ChartSeries.ItemsSourceProperty, "Values");
                series.SetBinding(ChartSeries.LabelProperty, "Id");
                series.SetBinding(ChartSeries.IsVisibleProperty, "IsShown");
                // The lookup runs each time the template is instantiated, not when the template is
                // created, so Chart1 must already be in its element tree. A missing key leaves
                // YAxis null, and a resource that is not a RangeAxisBase throws
                // InvalidCastException.
                series.YAxis = (RangeAxisBase)FindResource("YAxis1");
                series.DataMarker = new ChartDataMarker {
                    ShowLabel = false,
                    ShowMarker = true,
                    MarkerType = DataMarkerType.Diamond,
                    MarkerHeight = 5d,
                    MarkerWidth = 5d,
                    UseSeriesPalette = true
                };
                return series;
            });
        }

        /// <summary>
        /// Same bindings and axis as the line template, but without data markers or point
        /// selection.
        /// </summary>
        private DataTemplate CreateColumnSeriesTemplate() {
            return new DataTemplate(() => {
                var series = new ColumnSeries {
                    XBindingPath = "Date",
                    YBindingPath = "Value",
                    ShowTrackballInfo = true
                };
                series.SetBinding(ChartSeries.ItemsSourceProperty, "Values");
                series.SetBinding(ChartSeries.LabelProperty, "Id");
                series.SetBinding(ChartSeries.IsVisibleProperty, "IsShown");
                series.YAxis = (RangeAxisBase)FindResource("YAxis1");
                return series;
            });
        }

        /// <summary>
        /// A stroke width of zero draws no line, while the trackball still reports the points; this
        /// template assigns no YAxis.
        /// </summary>
        private DataTemplate CreateHiddenStrokeLineSeriesTemplate() {
            return new DataTemplate(() => {
                var series = new FastLineSeries {
                    XBindingPath = "Date",
                    YBindingPath = "Value",
                    StrokeWidth = 0d,
                    ShowTrackballInfo = true
                };
                series.SetBinding(ChartSeries.ItemsSourceProperty, "Values");
                series.SetBinding(ChartSeries.LabelProperty, "Id");
                series.SetBinding(ChartSeries.IsVisibleProperty, "IsShown");
                return series;
            });
        }

        private object FindResource(string key) {
            // The nearest definition wins, so a key on Chart1 shadows the same key on a parent
            // page.
            for (Element element = Chart1; element != null; element = element.Parent) {
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                    return value;
            }
            // Falls back to application-wide resources when no ancestor defines the key.
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue;
            return null;
        }
    }
}
