/*
 * Builds chart series and list-row views in code for a tabbed page; each nested template class
 * returns a new view from LoadDataTemplate. The chart series bind their items to "Values", their
 * label to "Id" and their visibility to "IsShown", and plot each item's Date against its Value.
 * FindStaticResource resolves a keyed resource by searching the template's parentValues in order,
 * then the application's resources, and throws if neither has it. Two series share the "YAxis2"
 * axis found this way.
 */
using System.Collections.Generic;
using Caliburn.Micro.Xamarin.Forms;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile.IntervalLogger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Tabbed : TabbedPage
    {
        /// <summary>
        /// Loads the page's compiled XAML, since XamlCompilation is set to Compile.
        /// </summary>
        public Tabbed ()
		{
			InitializeComponent ();
		}

        /// <summary>
        /// Scans parents in array order, and the first match wins. For parents [page, dictionary]
        /// that both hold the key, the page's value is returned. A null array skips straight to the
        /// application lookup.
        /// </summary>
        private static object FindStaticResource(object[] parents, string key)
        {
            if (parents != null)
            {
                foreach (var parent in parents)
                {
                    // A VisualElement whose Resources is null is passed over without throwing, and
                    // the ResourceDictionary test still runs for the same parent.
                    if (parent is VisualElement element && element.Resources != null
                        && element.Resources.TryGetValue(key, out var elementValue))
                    {
                        return elementValue;
                    }

                    if (parent is ResourceDictionary dictionary
                        && dictionary.TryGetValue(key, out var dictionaryValue))
                    {
                        return dictionaryValue;
                    }
                }
            }

            // The null-conditional covers the case where no current Application exists, so that
            // case falls through to the exception.
            if (Application.Current?.Resources != null
                && Application.Current.Resources.TryGetValue(key, out var applicationValue))
            {
                return applicationValue;
            }

            // Throws instead of returning null, so callers that cast the result never receive null
            // for a missing key.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        private sealed partial class MarkedLineSeriesTemplate
        {
            internal object LoadDataTemplate()
            {
                // The Date and Value paths are read from each element of the bound Values
                // collection.
                var series = new FastLineSeries
                {
                    XBindingPath = "Date",
                    YBindingPath = "Value"
                };
                // These bindings resolve against the series' BindingContext, which is the data
                // item the template is applied to.
                series.SetBinding(ChartSeries.ItemsSourceProperty, "Values");
                series.SetBinding(ChartSeries.LabelProperty, "Id");
                series.ShowTrackballInfo = true;
                // Of the three series templates, only this one enables data point selection.
                series.EnableDataPointSelection = true;
                series.SetBinding(ChartSeries.IsVisibleProperty, "IsShown");
                // The cast throws InvalidCastException if the "YAxis2" resource is not a
                // RangeAxisBase.
                series.YAxis = (RangeAxisBase)FindStaticResource(parentValues, "YAxis2");
                // Draws 5 by 5 diamond markers without labels, coloured from the series palette.
                series.DataMarker = new ChartDataMarker
                {
                    ShowLabel = false,
                    ShowMarker = true,
                    MarkerType = DataMarkerType.Diamond,
                    MarkerHeight = 5d,
                    MarkerWidth = 5d,
                    UseSeriesPalette = true
                };
                return series;
            }
        }

        private sealed class ColumnSeriesTemplate
        {
            /// <summary>
            /// Passed to FindStaticResource as the search path, where null is accepted.
            /// </summary>
            internal object[] parentValues;
            internal Tabbed root;

            internal object LoadDataTemplate()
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
                // Uses the same "YAxis2" resource as the marked line series.
                series.YAxis = (RangeAxisBase)FindStaticResource(parentValues, "YAxis2");
                return series;
            }
        }

        private sealed class ThinLineSeriesTemplate
        {
            internal object[] parentValues;
            internal Tabbed root;

            internal object LoadDataTemplate()
            {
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
        }

        private sealed class RegisterSelectionTemplate
        {
            internal object[] parentValues;
            internal Tabbed root;

            internal object LoadDataTemplate()
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                var toggle = new Switch();
                // Switch.IsToggled binds two-way by default, so flipping the switch writes back to
                // Selected.
                toggle.SetBinding(Switch.IsToggledProperty, "Selected");
                layout.Children.Add(toggle);

                var label = new Label();
                // A nested path that reads Translation from the item's Register object.
                label.SetBinding(Label.TextProperty, "Register.Translation");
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
                // Plain static text with no bindings, so the data context does not affect it.
                return new Label
                {
                    Text = "Please start a readout to enable register selection"
                };
            }
        }

        private sealed class GraphRegisterToggleTemplate
        {
            internal object[] parentValues;
            internal Tabbed root;

            internal object LoadDataTemplate()
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                var toggle = new Switch();
                toggle.SetBinding(Switch.IsToggledProperty, "Selected");
                // A Caliburn.Micro message: on each Toggled event it calls ToggleGraphRegister
                // with the item's data context, the switch's current IsToggled value and the
                // literal 'true'.
                toggle.SetValue(Message.AttachProperty, "[Event Toggled] = [Action ToggleGraphRegister($dataContext, $this.IsToggled, 'true')]");
                layout.Children.Add(toggle);

                var label = new Label();
                label.SetBinding(Label.TextProperty, "Id");
                layout.Children.Add(label);

                return layout;
            }
        }

        private sealed partial class RegisterItemTemplate
        {
            /// <summary>
            /// Same pair of fields as the other template classes.
            /// </summary>
            internal object[] parentValues;
            internal Tabbed root;
        }
	}
}
