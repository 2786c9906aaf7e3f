// Stands in for Syncfusion.Data's collection view (the grid's records over its source) and update mode.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;

namespace Syncfusion.Data
{
    public enum LiveDataUpdateMode
    {
        Default,
        AllowDataShaping
    }

    /// <summary>
    /// The rows a grid shows for its ItemsSource; re-raises the source's collection changes.
    /// </summary>
    public class RecordsView
    {
        private readonly INotifyCollectionChanged _observed;

        internal RecordsView(object source)
        {
            SourceCollection = source is DataTable table ? table.DefaultView : source as IEnumerable;
            _observed = SourceCollection as INotifyCollectionChanged;
            if (_observed != null)
                _observed.CollectionChanged += OnSourceCollectionChanged;
            Refresh();
        }

        public event NotifyCollectionChangedEventHandler SourceCollectionChanged;

        public IEnumerable SourceCollection { get; }

        /// <summary>The rows, as read from the source at the last refresh.</summary>
        public IReadOnlyList<object> Records { get; private set; }

        internal void Refresh()
        {
            Records = SourceCollection?.Cast<object>().ToList() ?? new List<object>();
        }

        internal void Detach()
        {
            if (_observed != null)
                _observed.CollectionChanged -= OnSourceCollectionChanged;
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
            SourceCollectionChanged?.Invoke(this, e);
        }
    }
}
