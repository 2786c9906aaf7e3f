/*
 * Builds grid columns from a bound collection when AutoGenerateColumns is off, one GridColumn per
 * item, created from HeaderTemplate with the item as its binding context. Nothing is built until
 * the grid first raises GridLoaded. After that, changing ColumnSource or HeaderTemplate clears the
 * columns and builds them again. Changes inside the collection are not watched, so only replacing
 * the property refreshes the columns.
 */
using Syncfusion.SfDataGrid.XForms;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PeldaVex.LogView.Mobile.Controls
{
    class SfDataGridExt : SfDataGrid
    {
        /// <summary>
        /// Set on first load so that the load handler builds the columns only once, and so that
        /// property changes made before loading are left to that handler.
        /// </summary>
        bool isGridLoaded = false;

        public SfDataGridExt()
        {
            GridLoaded += SfDataGridExt_GridLoaded;
        }

        private void SfDataGridExt_GridLoaded(object sender, GridLoadedEventArgs e)
        {
            if (!isGridLoaded)
            {
                GenerateHeaders();
            }
            isGridLoaded = true;
        }

        public static readonly BindableProperty ColumnSourceProperty =
            BindableProperty.Create(nameof(ColumnSource), typeof(object), typeof(SfDataGridExt), null, BindingMode.Default, null, OnPropertyChanged);

        public object ColumnSource
        {
            get { return GetValue(ColumnSourceProperty); }
            set { SetValue(ColumnSourceProperty, value); }
        }

        public static readonly BindableProperty HeaderTemplateProperty =
            BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(SfDataGridExt), null, BindingMode.Default, null, OnPropertyChanged);

        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, value); }
        }

        private static void OnPropertyChanged(BindableObject d, object oldValue, object newValue)
        {
            var grd = d as SfDataGridExt;
            if (grd == null)
                return;

            if (!grd.isGridLoaded)
                return;

            // Clearing first keeps a rebuild from adding a second set of columns; with
            // AutoGenerateColumns on, the columns are still cleared but GenerateHeaders adds none.
            if (oldValue != newValue)
                grd.Columns.Clear();

            grd.GenerateHeaders();
        }

        private void GenerateHeaders()
        {
            // Leaves columns to the grid when it generates its own.
            if (AutoGenerateColumns)
                return;

            if (ColumnSource == null || HeaderTemplate == null)
                return;

            var enumerator = (ColumnSource as IEnumerable).GetEnumerator();
            while (enumerator.MoveNext())
            {
                var content = HeaderTemplate.CreateContent() as GridColumn;
                content.BindingContext = enumerator.Current;
                Columns.Add(content);
            }
        }

        /// <summary>
        /// The empty body means the base implementation does not run.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
        }
    }
}
