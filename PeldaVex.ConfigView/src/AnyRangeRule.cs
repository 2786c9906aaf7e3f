/*
 * Validation rule that accepts a value falling inside at least one of the supplied inclusive
 * ranges, each given as lower bound then upper bound.
 */
using System;
using System.Collections.Generic;

namespace PeldaVex.ConfigView
{
    public class AnyRangeRule<T> : IValidationRule<T> where T : IComparable<T>
    {
        private List<Tuple<T, T>> _ranges;

        public AnyRangeRule(List<Tuple<T, T>> ranges)
        {
            this._ranges = ranges;
        }

        public string ValidationMessage { get; set; }

        public bool Validate(T value)
        {
            bool returnValue = false;
            // Every range is checked. An empty list yields false, and 5 passes ranges (1,3) and
            // (4,6) through the second range.
            foreach(var range in _ranges)
            {
                if(value.CompareTo(range.Item1) >= 0 && value.CompareTo(range.Item2) <= 0)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }
    }
}
