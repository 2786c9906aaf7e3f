/*
 * Keeps the log grid's column widths in step with its data by resizing the columns whenever the
 * collection behind the grid's current view changes.
 */
using System.Collections.Specialized;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile
{
    /// <inheritdoc />
    /// <summary>
    ///     Main Logger View
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StandardLoggerView
    {
        public StandardLoggerView()
        {
            InitializeComponent();

            Grid1.ItemsSourceChanged += Grid1_ItemsSourceChanged;
        }

        private void Grid1_ItemsSourceChanged(object sender, GridItemsSourceChangedEventArgs e)
        {
            // The view is null when no items source is set, so the collection hook waits until one
            // exists.
            if (Grid1.View == null) return;

            Grid1.View.SourceCollectionChanged += View_SourceCollectionChanged;
        }

        private void View_SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Recomputes column widths after every add, remove or reset.
            Grid1.GridColumnSizer.Refresh(true);
        }
    }
}
