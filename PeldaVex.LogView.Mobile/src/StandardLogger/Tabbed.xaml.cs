/*
 * Rebuilds Grid1 from its current data when the page appears or the grid's view reports a source
 * collection change, by detaching and reattaching the same items source.
 */
using System;
using System.Collections.Specialized;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile.StandardLogger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Tabbed : TabbedPage
    {
        public Tabbed()
        {
            InitializeComponent();
        }


        private void View_SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateGrid();
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            UpdateGrid();
        }

        private void UpdateGrid()
        {
            // Keeps the current source so the same collection is restored after clearing.
            var itemsSource = Grid1.ItemsSource;
            Grid1.ItemsSource = null;
            Grid1.Refresh();

            Grid1.ItemsSource = itemsSource;
            Grid1.Refresh();
            // Hooks the view that exists after reassignment, so later collection changes trigger
            // another rebuild.
            Grid1.View.SourceCollectionChanged += View_SourceCollectionChanged;
        }
    }
}
