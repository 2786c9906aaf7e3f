/*
 * Holds one histogram bin's range label and value for chart binding.
 */
namespace PeldaVex.LogView
{
    public class HistogramDataPoint
    {
        public string HistogramRange { get; set; }
        public double HistogramValue { get; set; }
    }
}
