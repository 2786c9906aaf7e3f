using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace PeldaVex.Tests.AppStart
{
    /// <summary>
    /// The views a CollectionView shows for its items, made as its platform renderer makes them:
    /// from the item template, a child of the CollectionView, then bound to the item. Call on the
    /// UI thread, again after the items change.
    /// </summary>
    internal static class ItemViews
    {
        public static List<View> Of(ItemsView items) =>
            (items.ItemsSource ?? new object[0]).Cast<object>().Select(item =>
            {
                var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                var view = (View)template.CreateContent();
                view.Parent = items;
                view.BindingContext = item;
                return view;
            }).ToList();
    }
}
