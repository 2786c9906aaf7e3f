using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeldaVex.Host;
using Xamarin.Forms;

namespace PeldaVex.Tests.AppStart
{
    /// <summary>
    /// Waiting for, reading and tapping the pages a started app shows, on the Forms UI thread.
    /// </summary>
    internal static class ShownPages
    {
        /// <summary>Waits until the main page, or the top page of a main navigation page, is a T.</summary>
        public static async Task<T> Shown<T>(Application app) where T : Page
        {
            Page page = null;
            await Until(() => (page = app.MainPage is NavigationPage navigation ? navigation.CurrentPage : app.MainPage) is T,
                () => $"{typeof(T).Name} was not shown; shown: {page}");
            return (T)page;
        }

        /// <summary>Waits until the condition, checked on the UI thread, holds.</summary>
        public static async Task Until(Func<bool> condition, Func<string> failure = null)
        {
            for (int i = 0; i < 400; i++)
            {
                if (await Device.InvokeOnMainThreadAsync(condition))
                    return;
                await Task.Delay(50);
            }
            throw new TimeoutException(failure?.Invoke() ?? "The condition did not hold.");
        }

        public static Task<List<string>> Texts(Element element) =>
            Device.InvokeOnMainThreadAsync(() => Pages.VisibleTexts(element).ToList());

        /// <summary>Taps the button that shows the text.</summary>
        public static Task Tap(Element element, string text) =>
            Device.InvokeOnMainThreadAsync(() =>
                ((IButtonController)Descendants(element).OfType<Button>().Single(b => b.Text == text)).SendClicked());

        public static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(child => Descendants(child).Prepend(child));
    }
}
