/*
 * A DataGrid whose columns are generated from data: each item of ColumnSource becomes one column,
 * built from HeaderTemplate with that item as its binding context. Both bindable properties share
 * one change callback, which clears the columns and rebuilds them. Nothing is built until both
 * properties are set.
 */
using System.Collections;
using Xamarin.Forms;
using Xamarin.Forms.DataGrid;
using System.Collections.Generic;

namespace PeldaVex.LogView.Mobile.Controls
{
    public class DataGridExt:DataGrid{

        public static readonly BindableProperty ColumnSourceProperty =
            BindableProperty.Create("ColumnSource", typeof(object), typeof(SfDataGridExt),
                                        defaultValue: null,
                                        defaultBindingMode: BindingMode.Default,
                                        propertyChanging: null,
                                        propertyChanged: OnPropertyChanged,
                                        coerceValue: null,
                                        validateValue: null,
                                        defaultValueCreator: null);

        public object ColumnSource
        {
            get { return (object)GetValue(ColumnSourceProperty); }
            set { SetValue(ColumnSourceProperty, (object)value); }
        }

        public static readonly BindableProperty HeaderTemplateProperty =
            BindableProperty.Create("HeaderTemplate", typeof(DataTemplate), typeof(SfDataGridExt),
                                        defaultValue: null,
                                        defaultBindingMode: BindingMode.Default,
                                        propertyChanging: null,
                                        propertyChanged: OnPropertyChanged,
                                        coerceValue: null,
                                        validateValue: null,
                                        defaultValueCreator: null);

        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, (DataTemplate)value); }
        }

        /// <summary>
        /// Columns are cleared only when the new value is a different reference; GenerateHeaders
        /// then rebuilds from whatever both properties now hold.
        /// </summary>
        static void OnPropertyChanged(BindableObject d, object oldValue, object newValue)
        {
            if (oldValue != newValue) {
                (d as DataGridExt).Columns.Clear();
            }
            (d as DataGridExt).GenerateHeaders();
        }

        void GenerateHeaders()
        {
            // Either property may arrive first during binding, so generation waits until both are
            // present.
            if (ColumnSource == null || HeaderTemplate == null)
                return;

            // ColumnSource must implement IEnumerable here; a list of three column descriptors,
            // for example, yields three columns in the same order.
            var enumerator = (ColumnSource as IEnumerable).GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Each pass creates a fresh column from the template, so no two columns share an
                // instance; the item becomes the binding context only when the template produces a
                // DataGridColumn.
                var column = HeaderTemplate.CreateContent() as DataGridColumn;
                if (column != null)
                    column.BindingContext = enumerator.Current;
                this.Columns.Add(column);
            }
        }
    }
}
