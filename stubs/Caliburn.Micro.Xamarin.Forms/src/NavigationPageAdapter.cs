// Stand-in for Caliburn.Micro.Xamarin.Forms: navigation to view models on a NavigationPage.
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using global::Xamarin.Forms;

namespace Caliburn.Micro.Xamarin.Forms
{
    /// <summary>
    /// Pushes the located, bound view of a view model (a ContentView is wrapped in a ContentPage).
    /// The view model of a pushed page is activated and the one below it deactivated; a popped
    /// page's view model is deactivated and closed and the one uncovered activated again.
    /// </summary>
    public class NavigationPageAdapter : INavigationService
    {
        private readonly NavigationPage _navigationPage;

        public NavigationPageAdapter(NavigationPage navigationPage)
        {
            _navigationPage = navigationPage;
            navigationPage.Pushed += OnPushed;
            navigationPage.Popped += OnPopped;
        }

        public Task GoBackAsync(bool animated = true)
        {
            return _navigationPage.PopAsync(animated);
        }

        /// <summary>Navigates to a view model of type T resolved from IoC.</summary>
        public Task NavigateToViewModelAsync<T>(object parameter = null, bool animated = true)
        {
            return PushViewModelAsync(IoC.GetInstance(typeof(T), null), null, animated);
        }

        protected virtual ContentPage CreateContentPage(ContentView view, object viewModel)
        {
            var page = new ContentPage { Content = view, BindingContext = viewModel };
            if (viewModel is IHaveDisplayName)
                page.SetBinding(Page.TitleProperty, nameof(IHaveDisplayName.DisplayName));
            return page;
        }

        private Task PushViewModelAsync(object viewModel, string context, bool animated)
        {
            if (Device.IsInvokeRequired)
                return Device.InvokeOnMainThreadAsync(() => PushViewModelAsync(viewModel, context, animated));

            var view = ViewLocator.LocateForModel(viewModel, null, context);
            if (!(view is Page) && !(view is ContentView))
                throw new NotSupportedException($"{view?.GetType().ToString() ?? "No view"} for {viewModel.GetType()} does not inherit from either {typeof(Page)} or {typeof(ContentView)}.");

            ViewModelBinder.Bind(viewModel, view, context);
            var page = view as Page ?? CreateContentPage((ContentView)view, viewModel);
            return _navigationPage.PushAsync(page, animated);
        }

        private void OnPushed(object sender, NavigationEventArgs e)
        {
            var stack = _navigationPage.Navigation.NavigationStack;
            if (stack.Count > 1)
                Observe(ScreenExtensions.TryDeactivateAsync(stack[stack.Count - 2].BindingContext, false));
            Observe(ScreenExtensions.TryActivateAsync(e.Page.BindingContext));
        }

        private void OnPopped(object sender, NavigationEventArgs e)
        {
            Observe(ScreenExtensions.TryDeactivateAsync(e.Page.BindingContext, true));
            Observe(ScreenExtensions.TryActivateAsync(_navigationPage.CurrentPage?.BindingContext));
        }

        private static async void Observe(Task task)
        {
            try
            {
                await task;
            }
            catch (Exception exception)
            {
                LogManager.GetLog(typeof(NavigationPageAdapter)).Error(exception);
            }
        }
    }
}
