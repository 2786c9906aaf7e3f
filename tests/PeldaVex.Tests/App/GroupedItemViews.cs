using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace PeldaVex.Tests.AppStart
{
    /// <summary>
    /// The views a grouped CollectionView shows: for each group the header made from the group
    /// header template, then the views of its items, each bound to its item, then made a child of the CollectionView. Call on
    /// the UI thread, again after the items change.
    /// </summary>
    internal static class GroupedItemViews
    {
        public static List<(View Header, List<View> Items)> Of(GroupableItemsView list) =>
            (list.ItemsSource ?? new object[0]).Cast<IEnumerable>()
                .Select(group => (Made(list, list.GroupHeaderTemplate, group), group.Cast<object>().Select(item => Made(list, list.ItemTemplate, item)).ToList()))
                .ToList();

        private static View Made(ItemsView list, DataTemplate template, object item)
        {
            var view = (View)(template is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : template).CreateContent();
            view.BindingContext = item;
            view.Parent = list;
            return view;
        }
    }
}
