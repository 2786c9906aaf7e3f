// Stands in for Syncfusion's chart behaviours (trackball, zoom and pan).
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    /// <summary>
    /// SfChart also has None, which this stub leaves out.
    /// </summary>
    public enum ChartTrackballActivationMode
    {
        LongPress,
        TouchMove
    }

    /// <summary>
    /// SfChart also has Y, which this stub leaves out.
    /// </summary>
    public enum ZoomMode
    {
        X,
        XY
    }

    /// <summary>
    /// Behaviours here only carry settings. No touch input reaches them, so no trackball, zoom or
    /// pan happens, unlike in SfChart.
    /// </summary>
    public class ChartBehavior : BindableObject
    {
    }

    public class ChartTrackballBehavior : ChartBehavior
    {
        public static readonly BindableProperty ShowLabelProperty = BindableProperty.Create(nameof(ShowLabel), typeof(bool), typeof(ChartTrackballBehavior), true);
        public static readonly BindableProperty ShowLineProperty = BindableProperty.Create(nameof(ShowLine), typeof(bool), typeof(ChartTrackballBehavior), true);
        public static readonly BindableProperty ActivationModeProperty = BindableProperty.Create(nameof(ActivationMode), typeof(ChartTrackballActivationMode), typeof(ChartTrackballBehavior), ChartTrackballActivationMode.LongPress);

        public bool ShowLabel
        {
            get => (bool)GetValue(ShowLabelProperty);
            set => SetValue(ShowLabelProperty, value);
        }

        public bool ShowLine
        {
            get => (bool)GetValue(ShowLineProperty);
            set => SetValue(ShowLineProperty, value);
        }

        public ChartTrackballActivationMode ActivationMode
        {
            get => (ChartTrackballActivationMode)GetValue(ActivationModeProperty);
            set => SetValue(ActivationModeProperty, value);
        }
    }

    public class ChartZoomPanBehavior : ChartBehavior
    {
        public static readonly BindableProperty EnableSelectionZoomingProperty = BindableProperty.Create(nameof(EnableSelectionZooming), typeof(bool), typeof(ChartZoomPanBehavior), false);
        public static readonly BindableProperty ZoomModeProperty = BindableProperty.Create(nameof(ZoomMode), typeof(ZoomMode), typeof(ChartZoomPanBehavior), ZoomMode.XY);
        public static readonly BindableProperty MaximumZoomLevelProperty = BindableProperty.Create(nameof(MaximumZoomLevel), typeof(double), typeof(ChartZoomPanBehavior), double.MaxValue);
        public static readonly BindableProperty EnableZoomingProperty = BindableProperty.Create(nameof(EnableZooming), typeof(bool), typeof(ChartZoomPanBehavior), true);
        public static readonly BindableProperty EnableDirectionalZoomingProperty = BindableProperty.Create(nameof(EnableDirectionalZooming), typeof(bool), typeof(ChartZoomPanBehavior), false);

        public bool EnableSelectionZooming
        {
            get => (bool)GetValue(EnableSelectionZoomingProperty);
            set => SetValue(EnableSelectionZoomingProperty, value);
        }

        public ZoomMode ZoomMode
        {
            get => (ZoomMode)GetValue(ZoomModeProperty);
            set => SetValue(ZoomModeProperty, value);
        }

        public double MaximumZoomLevel
        {
            get => (double)GetValue(MaximumZoomLevelProperty);
            set => SetValue(MaximumZoomLevelProperty, value);
        }

        public bool EnableZooming
        {
            get => (bool)GetValue(EnableZoomingProperty);
            set => SetValue(EnableZoomingProperty, value);
        }

        public bool EnableDirectionalZooming
        {
            get => (bool)GetValue(EnableDirectionalZoomingProperty);
            set => SetValue(EnableDirectionalZoomingProperty, value);
        }
    }
}
