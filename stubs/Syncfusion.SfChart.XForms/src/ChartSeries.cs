// Stands in for Syncfusion's chart series (items bound by X/Y paths, label, visibility, axis, markers).
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    /// <summary>
    /// Nothing here reads ItemsSource through XBindingPath and YBindingPath, so no series is
    /// plotted, unlike in SfChart.
    /// </summary>
    public class ChartSeries : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries), null);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(ChartSeries), null);
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(ChartSeries), true);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }
        public bool ShowTrackballInfo { get; set; }
        public bool EnableTooltip { get; set; }
        public bool EnableDataPointSelection { get; set; }
        public RangeAxisBase YAxis { get; set; }
        public ChartDataMarker DataMarker { get; set; }
        public ChartColorModel ColorModel { get; set; }
    }

    public class FastLineSeries : ChartSeries
    {
        public double StrokeWidth { get; set; } = 2d;
    }

    public class ColumnSeries : ChartSeries
    {
    }

    public class BarSeries : ChartSeries
    {
    }

    /// <summary>
    /// SfChart offers more marker shapes, among them Rectangle and Triangle.
    /// </summary>
    public enum DataMarkerType
    {
        Ellipse,
        Diamond,
        Hexagon
    }

    public class ChartDataMarker
    {
        public bool ShowLabel { get; set; } = true;
        public bool ShowMarker { get; set; }
        public DataMarkerType MarkerType { get; set; }
        public double MarkerHeight { get; set; }
        public double MarkerWidth { get; set; }
        public bool UseSeriesPalette { get; set; }
    }

    public enum ChartColorPalette
    {
        Metro,
        Pastel
    }

    public class ChartColorModel
    {
        public ChartColorPalette Palette { get; set; }
    }
}
