/*
 * Builds chart series and list-row views in code for the tabbed page's data templates, and looks
 * up static resources by key. Each nested template's LoadDataTemplate returns a new view on every
 * call, with bindings resolved against the bound item (Values, Id, IsShown, Selected,
 * Register.Translation). Column and marked-line series get their Y axis from FindStaticResource,
 * which uses the template's parentValues, so those should be set before loading.
 */
namespace PeldaVex.LogView.Mobile.StandardLogger
{
    using System.Collections.Generic;
    using Syncfusion.SfChart.XForms;
    using Xamarin.Forms;

    public partial class Tabbed : global::Xamarin.Forms.TabbedPage
    {
        /// <summary>
        /// Checks parents in array order and returns the first visual element's resource for the
        /// key, then falls back to application resources. For example, if the first parent holds
        /// "YAxis2", its value wins over an application entry. A null array goes straight to the
        /// application level.
        /// </summary>
        private static object FindStaticResource(object[] parentValues, string key)
        {
            if (parentValues != null)
            {
                foreach (object parent in parentValues)
                {
                    // Only visual elements hold resources among the parents.
                    if (parent is VisualElement provider
                        && provider.Resources.TryGetValue(key, out object value))
                    {
                        return value;
                    }
                }
            }

            // Application.Current may be null, so it is checked before use; a null application
            // leads to the exception below.
            if (Application.Current != null
                && Application.Current.Resources.TryGetValue(key, out object appValue))
            {
                return appValue;
            }

            // Throwing here means a missing key stops the caller's cast with a clear message
            // instead of leaving it a null axis.
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }

        private sealed partial class MarkedLineSeriesTemplate
        {
            internal object LoadDataTemplate()
            {
                // Each row item gets its own series; X and Y come from each element's Date and
                // Value, and IsShown toggles visibility.
                FastLineSeries series = new FastLineSeries();
                series.XBindingPath = "Date";
                series.YBindingPath = "Value";
                series.SetBinding(ChartSeries.ItemsSourceProperty, new Binding("Values"));
                series.SetBinding(ChartSeries.LabelProperty, new Binding("Id"));
                series.ShowTrackballInfo = true;
                series.EnableDataPointSelection = true;
                series.SetBinding(ChartSeries.IsVisibleProperty, new Binding("IsShown"));
                // The result must be a RangeAxisBase, or the cast throws InvalidCastException.
                series.YAxis = (RangeAxisBase)FindStaticResource(this.parentValues, "YAxis2");

                // Draws a 5 by 5 ellipse at each data point in the series colour, without value
                // labels.
                ChartDataMarker marker = new ChartDataMarker();
                marker.ShowLabel = false;
                marker.ShowMarker = true;
                marker.MarkerType = DataMarkerType.Ellipse;
                marker.MarkerHeight = 5.0;
                marker.MarkerWidth = 5.0;
                marker.UseSeriesPalette = true;
                series.DataMarker = marker;
                return series;
            }
        }

        private sealed class ColumnSeriesTemplate
        {
            internal object[] parentValues;
            internal Tabbed root;

            internal object LoadDataTemplate()
            {
                ColumnSeries series = new ColumnSeries();
                series.XBindingPath = "Date";
                series.YBindingPath = "Value";
                series.SetBinding(ChartSeries.ItemsSourceProperty, new Binding("Values"));
                series.SetBinding(ChartSeries.LabelProperty, new Binding("Id"));
                series.ShowTrackballInfo = true;
                series.SetBinding(ChartSeries.IsVisibleProperty, new Binding("IsShown"));
                // Shares the "YAxis2" axis with the marked line series, so both plot on the same
                // scale.
                series.YAxis = (RangeAxisBase)FindStaticResource(this.parentValues, "YAxis2");
                return series;
            }
        }

        private sealed class ThinLineSeriesTemplate
        {
            internal object[] parentValues;
            internal Tabbed root;

            internal object LoadDataTemplate()
            {
                FastLineSeries series = new FastLineSeries();
                series.XBindingPath = "Date";
                series.YBindingPath = "Value";
                // Zero stroke width; this series sets no YAxis, so it stays on the chart's primary
                // axis.
                series.StrokeWidth = 0.0;
                series.SetBinding(ChartSeries.ItemsSourceProperty, new Binding("Values"));
                series.SetBinding(ChartSeries.LabelProperty, new Binding("Id"));
                series.ShowTrackballInfo = true;
                series.SetBinding(ChartSeries.IsVisibleProperty, new Binding("IsShown"));
                return series;
            }
        }

        private sealed class RegisterSelectionTemplate
        {
            internal object[] parentValues;
            internal Tabbed root;

            internal object LoadDataTemplate()
            {
                StackLayout layout = new StackLayout();
                layout.Orientation = StackOrientation.Horizontal;

                CheckBox checkBox = new CheckBox();
                // Selected on the bound item drives the checkbox state.
                checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("Selected"));
                layout.Children.Add(checkBox);

                Label label = new Label();
                // Reads a nested path, so the item's Register must be non-null for text to show.
                label.SetBinding(Label.TextProperty, new Binding("Register.Translation"));
                layout.Children.Add(label);
                return layout;
            }
        }

        private sealed class NoReadoutTemplate
        {
            internal object[] parentValues;
            internal Tabbed root;

            internal object LoadDataTemplate()
            {
                Label label = new Label();
                // Fixed text with no bindings, so the label does not depend on the bound item.
                label.Text = "Please start a readout to enable register selection";
                return label;
            }
        }

        private sealed partial class RegisterItemTemplate
        {
            internal object[] parentValues;
            internal Tabbed root;
        }
    }
}
