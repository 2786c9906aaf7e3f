// Stands in for Syncfusion's SfDataGrid (rows from ItemsSource, the columns it is given).
using System;
using System.Collections.ObjectModel;
using Syncfusion.Data;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public class SfDataGrid : global::Xamarin.Forms.View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfDataGrid), null,
            propertyChanged: (b, o, n) => ((SfDataGrid)b).OnItemsSourceChanged());
        public static readonly BindableProperty AllowEditingProperty = BindableProperty.Create(nameof(AllowEditing), typeof(bool), typeof(SfDataGrid), false);
        public static readonly BindableProperty ColumnSizerProperty = BindableProperty.Create(nameof(ColumnSizer), typeof(ColumnSizer), typeof(SfDataGrid), ColumnSizer.None);
        public static readonly BindableProperty DefaultColumnWidthProperty = BindableProperty.Create(nameof(DefaultColumnWidth), typeof(double), typeof(SfDataGrid), 100d);
        public static readonly BindableProperty LiveDataUpdateModeProperty = BindableProperty.Create(nameof(LiveDataUpdateMode), typeof(LiveDataUpdateMode), typeof(SfDataGrid), LiveDataUpdateMode.Default);
        /// <summary>
        /// AutoGenerateColumns is only stored here, so Columns holds just the columns added to it;
        /// Syncfusion's grid, with this left true, makes a column for each public property of the
        /// items.
        /// </summary>
        public static readonly BindableProperty AutoGenerateColumnsProperty = BindableProperty.Create(nameof(AutoGenerateColumns), typeof(bool), typeof(SfDataGrid), true);

        private bool _loaded;

        /// <summary>Raised once, when the grid first joins a page.</summary>
        public event EventHandler<GridLoadedEventArgs> GridLoaded;

        public event EventHandler<GridItemsSourceChangedEventArgs> ItemsSourceChanged;

        /// <summary>Never raised: no columns are generated here.</summary>
        public event EventHandler<AutoGeneratingColumnEventArgs> AutoGeneratingColumn;

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public bool AllowEditing
        {
            get => (bool)GetValue(AllowEditingProperty);
            set => SetValue(AllowEditingProperty, value);
        }

        public ColumnSizer ColumnSizer
        {
            get => (ColumnSizer)GetValue(ColumnSizerProperty);
            set => SetValue(ColumnSizerProperty, value);
        }

        public double DefaultColumnWidth
        {
            get => (double)GetValue(DefaultColumnWidthProperty);
            set => SetValue(DefaultColumnWidthProperty, value);
        }

        public LiveDataUpdateMode LiveDataUpdateMode
        {
            get => (LiveDataUpdateMode)GetValue(LiveDataUpdateModeProperty);
            set => SetValue(LiveDataUpdateModeProperty, value);
        }

        public bool AutoGenerateColumns
        {
            get => (bool)GetValue(AutoGenerateColumnsProperty);
            set => SetValue(AutoGenerateColumnsProperty, value);
        }

        public bool EnableDataVirtualization { get; set; }

        public ObservableCollection<GridColumn> Columns { get; } = new ObservableCollection<GridColumn>();

        /// <summary>The rows over the current ItemsSource; null while there is none.</summary>
        public RecordsView View { get; private set; }

        public GridColumnSizer GridColumnSizer { get; } = new GridColumnSizer();

        /// <summary>Reads the rows again from the source.</summary>
        public void Refresh()
        {
            View?.Refresh();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent == null || _loaded)
                return;
            _loaded = true;
            GridLoaded?.Invoke(this, new GridLoadedEventArgs());
        }

        private void OnItemsSourceChanged()
        {
            View?.Detach();
            View = ItemsSource == null ? null : new RecordsView(ItemsSource);
            ItemsSourceChanged?.Invoke(this, new GridItemsSourceChangedEventArgs());
        }
    }

    /// <summary>Sizes the columns on a phone; nothing is laid out here.</summary>
    public class GridColumnSizer
    {
        internal GridColumnSizer()
        {
        }

        /// <summary>
        /// The body is empty, so no width changes; Syncfusion's GridColumnSizer.Refresh works the
        /// column widths out again.
        /// </summary>
        public void Refresh(bool canInvalidate)
        {
        }
    }

    public class GridLoadedEventArgs : EventArgs
    {
    }

    public class GridItemsSourceChangedEventArgs : EventArgs
    {
    }

    public class AutoGeneratingColumnEventArgs : EventArgs
    {
    }
}
