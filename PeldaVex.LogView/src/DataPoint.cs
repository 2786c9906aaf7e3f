/*
 * A single timestamped decimal sample, the point type of a graph series.
 */
using System;

namespace PeldaVex.LogView
{
    public class DataPoint
    {
        public DateTime Date { get; set; }
        public Decimal Value { get; set; }
    }
}
