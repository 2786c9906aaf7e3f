// Stand-in for the Android head's screen: shows each page that becomes the main page as text; its navigation renderer's pop check (PeldaVex.Droid).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PeldaVex.Host
{
    public static class Pages
    {
        /// <summary>
        /// Pages joining the app are marked as rendered (so their alerts go out), and each new main
        /// page is printed once the UI work in hand is done.
        /// </summary>
        internal static void Watch(Application app)
        {
            app.DescendantAdded += (sender, e) => Render(e.Element);
            app.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != nameof(Application.MainPage) || app.MainPage == null)
                    return;
                var page = app.MainPage;
                Render(page);
                Device.BeginInvokeOnMainThread(() => Print(page));
            };
        }

        private static void Render(Element element)
        {
            if (element is Page page)
                page.IsPlatformEnabled = true;
            if (element is INavigationPageController navigation)
            {
                navigation.PopRequested -= CheckPop;
                navigation.PopRequested += CheckPop;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Render(child);
        }

        /// <summary>
        /// PeldaVex.Droid's navigation renderer (ExtendedNavigationPageRenderer.OnPopViewAsync): a pop goes
        /// through only when App.OnSoftwareBackPressed agrees.
        /// </summary>
        private static void CheckPop(object sender, NavigationRequestedEventArgs e)
        {
            var app = IoC.Get<App>();
            e.Task = app == null ? Task.FromResult(false) : app.OnSoftwareBackPressed();
        }

        private static void Print(Page page)
        {
            var top = (page as NavigationPage)?.CurrentPage;
            Console.WriteLine($"Main page: {page.GetType()}{(top == null ? "" : " > " + top.GetType())} \"{(top ?? page).Title}\"");
            foreach (var text in VisibleTexts(page))
                Console.WriteLine("  | " + text.Replace("\r", "").Replace("\n", " "));
        }

        /// <summary>
        /// The titles and texts a user sees: the top page of a navigation page, every tab's title
        /// and the current tab, the flyout and detail, and the items of lists.
        /// </summary>
        public static IEnumerable<string> VisibleTexts(Element element)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                yield break;

            string text = element is Page page ? page.Title : Property(element, "Text") ?? Property(element, "Placeholder");
            if (!string.IsNullOrEmpty(text))
                yield return text;

            IEnumerable<Element> children;
            if (element is NavigationPage navigation)
                children = new[] { navigation.CurrentPage };
            else if (element is TabbedPage tabs)
                children = tabs.Children.Select(tab => tab == tabs.CurrentPage ? tab : new ContentPage { Title = tab.Title });
            else if (element is ItemsView items)
                children = Items(items.ItemsSource, items.ItemTemplate, element);
            else if (element is ListView list)
                children = Items(list.ItemsSource, list.ItemTemplate, element);
            else if (element is ViewCell cell)
                children = new[] { cell.View };
            else
                children = ((IElementController)element).LogicalChildren;

            foreach (var child in children.ToList())
            {
                foreach (var childText in VisibleTexts(child))
                    yield return childText;
            }
        }

        private static string Property(Element element, string name)
        {
            var property = element.GetType().GetProperties()
                .FirstOrDefault(p => p.Name == name && p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0);
            var value = property?.GetValue(element) as string;
            return string.IsNullOrEmpty(value) ? null : value;
        }

        private static IEnumerable<Element> Items(IEnumerable source, DataTemplate template, BindableObject container)
        {
            foreach (var item in source ?? new object[0])
            {
                var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(item, container) : template;
                var content = chosen?.CreateContent() as Element ?? new Label { Text = item?.ToString() };
                content.BindingContext = item;
                yield return content;
            }
        }
    }
}
