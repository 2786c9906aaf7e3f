/*
 * One reading: an id, a timestamp and a decimal value, with plain setters.
 */
using System;
using Caliburn.Micro;

namespace PeldaVex.LogView
{
    public class Readout : PropertyChangedBase
    {
        public string Id { get; set; }
        public DateTime Date { get; set; }
        public decimal Value { get; set; }
    }
}
