// Stands in for Syncfusion's chart axes, legend and title.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    /// <summary>
    /// SfChart also offers Fit and Hide, which this stub leaves out.
    /// </summary>
    public enum EdgeLabelsDrawingMode
    {
        Center,
        Shift
    }

    public enum AxisElementPosition
    {
        Outside,
        Inside
    }

    public enum NumericalPadding
    {
        Auto,
        Normal,
        Additional
    }

    public enum DateTimeRangePadding
    {
        Auto,
        Additional
    }

    public enum ChartLegendOverflowMode
    {
        Scroll,
        Wrap
    }

    /// <summary>
    /// Axis values are only stored here. Nothing is drawn, and setting ZoomFactor or ZoomPosition
    /// changes no visible range, unlike in SfChart.
    /// </summary>
    public class ChartAxis : BindableObject
    {
        public static readonly BindableProperty LabelStyleProperty = BindableProperty.Create(nameof(LabelStyle), typeof(ChartAxisLabelStyle), typeof(ChartAxis), null);
        public static readonly BindableProperty OpposedPositionProperty = BindableProperty.Create(nameof(OpposedPosition), typeof(bool), typeof(ChartAxis), false);

        public ChartAxisLabelStyle LabelStyle
        {
            get => (ChartAxisLabelStyle)GetValue(LabelStyleProperty);
            set => SetValue(LabelStyleProperty, value);
        }

        public bool OpposedPosition
        {
            get => (bool)GetValue(OpposedPositionProperty);
            set => SetValue(OpposedPositionProperty, value);
        }

        /// <summary>Start of the visible range, as a fraction of the whole axis.</summary>
        public double ZoomPosition { get; set; }

        /// <summary>Visible share of the whole axis (1 = not zoomed).</summary>
        public double ZoomFactor { get; set; } = 1d;

        public EdgeLabelsDrawingMode EdgeLabelsDrawingMode { get; set; }
    }

    public class RangeAxisBase : ChartAxis
    {
    }

    public class NumericalAxis : RangeAxisBase
    {
        public static readonly BindableProperty RangePaddingProperty = BindableProperty.Create(nameof(RangePadding), typeof(NumericalPadding), typeof(NumericalAxis), NumericalPadding.Auto);

        public NumericalPadding RangePadding
        {
            get => (NumericalPadding)GetValue(RangePaddingProperty);
            set => SetValue(RangePaddingProperty, value);
        }
    }

    public class DateTimeAxis : RangeAxisBase
    {
        public static readonly BindableProperty RangePaddingProperty = BindableProperty.Create(nameof(RangePadding), typeof(DateTimeRangePadding), typeof(DateTimeAxis), DateTimeRangePadding.Auto);

        public DateTimeRangePadding RangePadding
        {
            get => (DateTimeRangePadding)GetValue(RangePaddingProperty);
            set => SetValue(RangePaddingProperty, value);
        }
    }

    public class ChartAxisLabelStyle : BindableObject
    {
        public static readonly BindableProperty LabelsPositionProperty = BindableProperty.Create(nameof(LabelsPosition), typeof(AxisElementPosition), typeof(ChartAxisLabelStyle), AxisElementPosition.Outside);

        public AxisElementPosition LabelsPosition
        {
            get => (AxisElementPosition)GetValue(LabelsPositionProperty);
            set => SetValue(LabelsPositionProperty, value);
        }
    }

    public class ChartLegend : BindableObject
    {
        public static readonly BindableProperty OverflowModeProperty = BindableProperty.Create(nameof(OverflowMode), typeof(ChartLegendOverflowMode), typeof(ChartLegend), ChartLegendOverflowMode.Scroll);

        public ChartLegendOverflowMode OverflowMode
        {
            get => (ChartLegendOverflowMode)GetValue(OverflowModeProperty);
            set => SetValue(OverflowModeProperty, value);
        }
    }

    public class ChartTitle : BindableObject
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ChartTitle), null);
        public static readonly BindableProperty TextAlignmentProperty = BindableProperty.Create(nameof(TextAlignment), typeof(global::Xamarin.Forms.TextAlignment), typeof(ChartTitle), global::Xamarin.Forms.TextAlignment.Center);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public global::Xamarin.Forms.TextAlignment TextAlignment
        {
            get => (global::Xamarin.Forms.TextAlignment)GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }
    }
}
