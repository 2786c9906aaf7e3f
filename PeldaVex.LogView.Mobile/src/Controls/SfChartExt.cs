/*
 * Builds chart series from a bound collection, one series per item. Setting Source or
 * SeriesTemplate rebuilds all series, and while Source raises collection change notifications,
 * every add, remove or reset rebuilds them again. Each series comes from SeriesTemplate, or from
 * the template a DataTemplateSelector picks for the item, and the item becomes its binding
 * context.
 */
using Syncfusion.SfChart.XForms;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace PeldaVex.LogView.Mobile.Controls
{
    class SfChartExt : SfChart
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(object), typeof(SfChartExt), null, BindingMode.Default, null, OnPropertyChanged);

        public object Source
        {
            get { return GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public static readonly BindableProperty SeriesTemplateProperty =
            BindableProperty.Create(nameof(SeriesTemplate), typeof(DataTemplate), typeof(SfChartExt), null, BindingMode.Default, null, OnPropertyChanged);

        public DataTemplate SeriesTemplate
        {
            get { return (DataTemplate)GetValue(SeriesTemplateProperty); }
            set { SetValue(SeriesTemplateProperty, value); }
        }

        /// <summary>
        /// Shared by both properties, so it runs whenever either Source or SeriesTemplate changes.
        /// </summary>
        private static void OnPropertyChanged(BindableObject d, object oldValue, object newValue)
        {
            // Unhooking the old collection stops a replaced Source from still rebuilding this
            // chart when it changes.
            if ((oldValue as INotifyCollectionChanged) != null)
                (oldValue as INotifyCollectionChanged).CollectionChanged -= ((d as SfChartExt).Oc_CollectionChanged);

            if ((newValue as INotifyCollectionChanged) != null)
                (newValue as INotifyCollectionChanged).CollectionChanged += ((d as SfChartExt).Oc_CollectionChanged);

            (d as SfChartExt).GenerateSeries();
        }

        private void Oc_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            GenerateSeries();
        }

        private void GenerateSeries()
        {
            // Returns without clearing, so existing series stay until both values are set.
            if (Source == null || SeriesTemplate == null)
                return;

            // Clearing first makes each rebuild replace the series rather than append, so a source
            // of three items always ends with three series.
            this.Series.Clear();
            var enumerator = (Source as IEnumerable).GetEnumerator();
            while (enumerator.MoveNext())
            {
                // A selector can give each item its own template, so items can become different
                // series types.
                if (SeriesTemplate is DataTemplateSelector)
                {
                    var template = (SeriesTemplate as DataTemplateSelector).SelectTemplate(enumerator.Current, this) as DataTemplate;
                    var content = template.CreateContent() as ChartSeries;
                    content.BindingContext = enumerator.Current;
                    this.Series.Add(content);
                }
                else
                {
                    var content = SeriesTemplate.CreateContent() as ChartSeries;
                    content.BindingContext = enumerator.Current;
                    this.Series.Add(content);
                }
            }
        }

        /// <summary>
        /// The empty body means the base implementation does not run.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
        }
    }
}
