/*
 * Models the range of logs a user picks, either by timestamp or by log number, and turns the picks
 * into numeric from and to indices through ISelectRanges. The date model keeps (index string,
 * timestamp) pairs and lets the view bind FromDate and ToDate. On request it finds the entries
 * between those dates in list order. The number model offers 1 to the logger depth and returns the
 * chosen values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;

namespace PeldaVex.LogView
{
    class SelectionViewModel : PropertyChangedBase
    {
        private List<(string, object)> _selectAbleInterval;

        public SelectionViewModel(List<(string, object)> selectAbleInterval)
        {
            _selectAbleInterval = selectAbleInterval;
        }
        public int GetFrom()
        {
            return 0;
        }

        public int GetTo()
        {
            return 0;
        }
    }

    public class DateTimeRangeSelectionViewModel : PropertyChangedBase, ISelectRanges
    {
        private List<(string, object)> _selectableInterval;
        private DateTime _fromDate;
        private DateTime _toDate;

        public DateTimeRangeSelectionViewModel(List<(string, object)> selectAbleInterval, Common.LoggerSelectionType loggerType)
        {
            LoggerType = loggerType;

            // Entries whose second item is not a DateTime are dropped, and the rest lose their
            // seconds and are marked Local, so 10:15:42 is kept as 10:15:00.
            var onlyMinutes = new List<(string, object)>();

            foreach((string, object) item in selectAbleInterval)
            {
                if(item.Item2 is DateTime d)
                {
                    onlyMinutes.Add((item.Item1, new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, 0, DateTimeKind.Local)));
                }
            }

            _selectableInterval = onlyMinutes;

            // Both picks start at the first kept entry; if no entry was kept, the default tuple
            // has a null Item2 and this cast throws.
            ToDate = (DateTime)_selectableInterval.FirstOrDefault().Item2;
            FromDate = (DateTime)_selectableInterval.FirstOrDefault().Item2;
        }
        public DateTime FirstLog 
        { 
            get 
            {
                // Built from the first entry with the seconds forced to 59, so 10:15:00 gives
                // 10:15:59, whereas LastLog uses the last entry with the seconds set to 0.
                var d = (DateTime)_selectableInterval.FirstOrDefault().Item2;
                return new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, 59, d.Kind);
            } 
        }
        public DateTime LastLog 
        { 
            get 
            {
                var d = (DateTime)_selectableInterval.LastOrDefault().Item2;
                return new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, 0, d.Kind);
            } 
        }
        public DateTime FromDate 
        { 
            get { return _fromDate; }
            set { Set(ref _fromDate, value); }
        }
        public DateTime ToDate 
        { 
            get { return _toDate; }
            set { Set(ref _toDate, value); }
        }

        public Common.LoggerSelectionType LoggerType { get; }

        /// <summary>
        /// Keeps the entries between the two picks, inclusive, and swaps the bounds when FromDate
        /// is later, so pick order does not matter. For example, ("3",10:00), ("4",10:01),
        /// ("5",10:02) with From at 10:02 and To at 10:00 gives 3 here and 5 from GetToIndex.
        /// </summary>
        public uint GetFromIndex()
        {
            List<(string, object)> inRange;

            if(FromDate <= ToDate)
            {
                inRange = _selectableInterval.Where(x => (DateTime)x.Item2 >= FromDate && (DateTime)x.Item2 <= ToDate).ToList();
            }
            else
            {
                inRange = _selectableInterval.Where(x => (DateTime)x.Item2 >= ToDate && (DateTime)x.Item2 <= FromDate).ToList();
            }

            // Takes the first match in list order, not the smallest number; with no match Item1 is
            // null and Convert.ToUInt32 returns 0, while a non-numeric string throws
            // FormatException.
            return Convert.ToUInt32(inRange.FirstOrDefault().Item1);
        }

        public uint GetToIndex()
        {
            List<(string, object)> inRange;

            if (FromDate <= ToDate)
            {
                inRange = _selectableInterval.Where(x => (DateTime)x.Item2 >= FromDate && (DateTime)x.Item2 <= ToDate).ToList();
            }
            else
            {
                inRange = _selectableInterval.Where(x => (DateTime)x.Item2 >= ToDate && (DateTime)x.Item2 <= FromDate).ToList();
            }

            return Convert.ToUInt32(inRange.LastOrDefault().Item1);
        }
    }

    public class LogIdRangeSelectionViewModel : PropertyChangedBase, ISelectRanges
    {
        private int _from;
        private int _to;
        /// <summary>
        /// Offers 1 through loggerDepth and starts both picks at 1; a depth of 0 leaves the list
        /// empty and both picks at 0, and a negative depth makes Enumerable.Range throw.
        /// </summary>
        public LogIdRangeSelectionViewModel(int loggerDepth)
        {
            SelectableInterval = new BindableCollection<int>();
            SelectableInterval.AddRange(Enumerable.Range(1, loggerDepth));
            To = SelectableInterval.FirstOrDefault();
            From = SelectableInterval.FirstOrDefault();
        }

        public BindableCollection<int> SelectableInterval { get; private set; }
        public int From 
        { 
            get { return _from; } 
            set { Set(ref _from, value); }
        }
        public int To 
        { 
            get { return _to; }
            set { Set(ref _to, value); } 
        }

        /// <summary>
        /// Unlike the date model, the bounds are not reordered here, so From may exceed To.
        /// </summary>
        public uint GetFromIndex()
        {
            return (uint)From;
        }

        public uint GetToIndex()
        {
            return (uint)To;
        }
    }
}
