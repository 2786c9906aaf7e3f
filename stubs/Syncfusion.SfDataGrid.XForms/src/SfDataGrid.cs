// Stands in for Syncfusion's SfDataGrid (rows from ItemsSource, columns set or generated from the rows).
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Reflection;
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
        public static readonly BindableProperty AutoGenerateColumnsProperty = BindableProperty.Create(nameof(AutoGenerateColumns), typeof(bool), typeof(SfDataGrid), true);

        private bool _loaded;

        public SfDataGrid()
        {
            GridColumnSizer = new GridColumnSizer(this);
        }

        /// <summary>Raised once, when the grid first joins a page.</summary>
        public event EventHandler<GridLoadedEventArgs> GridLoaded;

        public event EventHandler<GridItemsSourceChangedEventArgs> ItemsSourceChanged;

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

        public GridColumnSizer GridColumnSizer { get; }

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
            if (AutoGenerateColumns && View != null)
                GenerateColumns();
            ItemsSourceChanged?.Invoke(this, new GridItemsSourceChangedEventArgs());
        }

        /// <summary>
        /// One text column per table column or per public property of the rows, skipping names
        /// that already have a column.
        /// </summary>
        private void GenerateColumns()
        {
            var names = View.SourceCollection is DataView dataView
                ? dataView.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)
                : View.Records.FirstOrDefault()?.GetType().GetRuntimeProperties()
                      .Where(p => p.CanRead && p.GetMethod.IsPublic && !p.GetMethod.IsStatic && p.GetIndexParameters().Length == 0)
                      .Select(p => p.Name)
                  ?? Enumerable.Empty<string>();
            foreach (var name in names.ToList())
            {
                if (Columns.Any(c => c.MappingName == name))
                    continue;
                var args = new AutoGeneratingColumnEventArgs(new GridTextColumn { MappingName = name, HeaderText = name });
                AutoGeneratingColumn?.Invoke(this, args);
                if (!args.Cancel)
                    Columns.Add(args.Column);
            }
        }
    }

    /// <summary>Works out the column widths from each column's own width and the grid's sizer.</summary>
    public class GridColumnSizer
    {
        private readonly SfDataGrid _grid;

        internal GridColumnSizer(SfDataGrid grid)
        {
            _grid = grid;
        }

        public void Refresh(bool canInvalidate)
        {
            var share = _grid.Width > 0 && _grid.Columns.Count > 0 ? _grid.Width / _grid.Columns.Count : _grid.DefaultColumnWidth;
            foreach (var column in _grid.Columns)
            {
                if (!double.IsNaN(column.Width))
                    column.ActualWidth = column.Width;
                else
                    column.ActualWidth = _grid.ColumnSizer == ColumnSizer.Star ? share : _grid.DefaultColumnWidth;
            }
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
        public AutoGeneratingColumnEventArgs(GridColumn column)
        {
            Column = column;
        }

        public GridColumn Column { get; set; }

        public bool Cancel { get; set; }
    }
}
