// Stand-in for Caliburn.Micro.Xamarin.Forms: the application base class of the app.
using System;
using System.Threading.Tasks;
using global::Xamarin.Forms;

namespace Caliburn.Micro.Xamarin.Forms
{
    public class FormsApplication : global::Xamarin.Forms.Application
    {
        /// <summary>
        /// The navigation page that PrepareViewFirst creates for view-first navigation.
        /// </summary>
        protected NavigationPage RootNavigationPage { get; private set; }

        /// <summary>
        /// Starts the Caliburn runtime for Xamarin.Forms: UI-thread work goes through Forms' main thread.
        /// </summary>
        protected void Initialize()
        {
            PlatformProvider.Current = new FormsPlatformProvider();
        }

        protected virtual void PrepareViewFirst()
        {
            RootNavigationPage = new NavigationPage();
            PrepareViewFirst(RootNavigationPage);
        }

        /// <summary>
        /// Called with each new root navigation page, so that the application can register its navigation service.
        /// </summary>
        protected virtual void PrepareViewFirst(NavigationPage navigationPage)
        {
        }

        /// <summary>
        /// Resolves the view model, locates its view (which must be a page), binds them,
        /// activates the view model and shows the page as the main page.
        /// </summary>
        protected async Task DisplayRootViewForAsync<TViewModel>()
        {
            var viewModel = IoC.GetInstance(typeof(TViewModel), null);
            var view = ViewLocator.LocateForModel(viewModel, null, null);

            if (!(view is Page page))
            {
                throw new NotSupportedException($"{view?.GetType().ToString() ?? "No view"} for {typeof(TViewModel)} does not inherit from {typeof(Page)}.");
            }

            ViewModelBinder.Bind(viewModel, view, null);
            await ScreenExtensions.TryActivateAsync(viewModel);
            MainPage = page;
        }
    }
}
