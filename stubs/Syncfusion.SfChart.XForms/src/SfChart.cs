// Stands in for Syncfusion's SfChart (a chart holding its series, axes, legend, title and behaviours).
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class SfChart : global::Xamarin.Forms.View
    {
        public static readonly BindableProperty PrimaryAxisProperty = BindableProperty.Create(nameof(PrimaryAxis), typeof(ChartAxis), typeof(SfChart), null,
            propertyChanged: (b, o, n) => ((SfChart)b).Adopt(n as BindableObject));
        public static readonly BindableProperty SecondaryAxisProperty = BindableProperty.Create(nameof(SecondaryAxis), typeof(RangeAxisBase), typeof(SfChart), null,
            propertyChanged: (b, o, n) => ((SfChart)b).Adopt(n as BindableObject));
        public static readonly BindableProperty LegendProperty = BindableProperty.Create(nameof(Legend), typeof(ChartLegend), typeof(SfChart), null,
            propertyChanged: (b, o, n) => ((SfChart)b).Adopt(n as BindableObject));
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(ChartTitle), typeof(SfChart), null,
            propertyChanged: (b, o, n) => ((SfChart)b).Adopt(n as BindableObject));

        /// <summary>
        /// Nothing in this stub raises Scroll, which SfChart raises when the user pans; there is no
        /// rendering or touch input here.
        /// </summary>
        public SfChart()
        {
            Series.CollectionChanged += OnPartsChanged;
            ChartBehaviors.CollectionChanged += OnPartsChanged;
        }

        /// <summary>Raised when the user pans the primary axis.</summary>
        public event EventHandler<ChartScrollEventArgs> Scroll;

        public ChartSeriesCollection Series { get; } = new ChartSeriesCollection();

        public ObservableCollection<ChartBehavior> ChartBehaviors { get; } = new ObservableCollection<ChartBehavior>();

        public ChartAxis PrimaryAxis
        {
            get => (ChartAxis)GetValue(PrimaryAxisProperty);
            set => SetValue(PrimaryAxisProperty, value);
        }

        public RangeAxisBase SecondaryAxis
        {
            get => (RangeAxisBase)GetValue(SecondaryAxisProperty);
            set => SetValue(SecondaryAxisProperty, value);
        }

        public ChartLegend Legend
        {
            get => (ChartLegend)GetValue(LegendProperty);
            set => SetValue(LegendProperty, value);
        }

        public ChartTitle Title
        {
            get => (ChartTitle)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// The chart's parts are not visual children: they take the chart's binding context when
        /// added and whenever it changes, unless a part has its own.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Adopt(PrimaryAxis);
            Adopt(SecondaryAxis);
            Adopt(Legend);
            Adopt(Title);
            foreach (var series in Series)
                Adopt(series);
            foreach (var behavior in ChartBehaviors)
                Adopt(behavior);
        }

        private void OnPartsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (var item in e.NewItems)
                    Adopt(item as BindableObject);
        }

        private void Adopt(BindableObject part)
        {
            if (part != null)
                SetInheritedBindingContext(part, BindingContext);
        }
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }

    public class ChartScrollEventArgs : EventArgs
    {
        public double ZoomPosition { get; set; }
    }

    /// <summary>
    /// SfChart passes these with its ZoomDelta event, which this stub does not declare.
    /// </summary>
    public class ChartZoomDeltaEventArgs : EventArgs
    {
        public double CurrentZoomPosition { get; set; }
        public double CurrentZoomFactor { get; set; }
    }
}
