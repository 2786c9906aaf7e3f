/*
 * Picks a chart series template for each bound item by mapping a RegisterGraph's SeriesType onto
 * one of four template properties. Items that are not RegisterGraph instances, including null, and
 * unlisted series types fall back to the fast-line template.
 */
using Syncfusion.SfChart.XForms;

using Xamarin.Forms;

namespace PeldaVex.LogView.Mobile.Helpers
{
	public class SeriesSelector : DataTemplateSelector
	{
		public DataTemplate FastLinesSeries { get; set; }
		public DataTemplate BarSeries { get; set; }

		/// <summary>
		/// These serve the Y2 series types; the unsuffixed pair serves Y1.
		/// </summary>
		public DataTemplate FastLinesSeries2 { get; set; }
		public DataTemplate BarSeries2 { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			var graph = item as RegisterGraph;
			if (graph != null)
			{
				switch (graph.SeriesType)
				{
					case SeriesType.FastLineY1:
						{
							return FastLinesSeries;
						}
					case SeriesType.BarSeriesY1:
						{
							return BarSeries;
						}
					case SeriesType.FastLineY2:
						{
							return FastLinesSeries2;
						}
					case SeriesType.BarSeriesY2:
						{
							return BarSeries2;
						}
					default:
						{
							return FastLinesSeries;
						}
				}
			}
			return FastLinesSeries;
		}
	}
}
