/*
 * Wraps a Xamarin.Forms NavigationPage so view models can be pushed, shown modally and popped, and
 * dialogs shown on the top page. The constructor subscribes to Pushed, Popped and PoppedToRoot.
 * Each handler refreshes the cached current page that the dialog methods use, and adjusts a page
 * count that backs IsRoot. Navigation methods locate the view for a view model, bind the two, wrap
 * a ContentView in a page when needed and push the result.
 */
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using PeldaVex.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PeldaVex
{
  public class ExtendedNavigationPageAdapter : NavigationPageAdapter, IExtendedNavigationService
  {
    private readonly NavigationPage navigationPage;
    private Page currentPage;

    public ExtendedNavigationPageAdapter(NavigationPage navigationPage) : base(navigationPage)
    {
      this.navigationPage = navigationPage;
      currentPage = navigationPage.CurrentPage;
      // The count starts from the pages already on the stack, so an adapter over a page holding
      // only its root starts at 1 and IsRoot is true.
      _counter = navigationPage.Navigation.NavigationStack.Count;
      navigationPage.Pushed += OnPushed;
      navigationPage.Popped += OnPopped;
      navigationPage.PoppedToRoot += OnPoppedToRoot;
    }

    private void OnPopRequested(object sender, NavigationRequestedEventArgs e)
    {
      e.Task = CanCloseAsync();
    }

    private void OnPoppedToRoot(object sender, NavigationEventArgs e)
    {
      currentPage = navigationPage.CurrentPage;
      // Popping to root leaves just the root, so the count is reset to 1 rather than decremented.
      _counter = 1;
    }

    private void OnPopped(object sender, NavigationEventArgs e)
    {
      currentPage = navigationPage.CurrentPage;
      // Counts pages on the stack; it starts from the pages already there, including the root page.
      _counter--;
    }

    private void OnPushed(object sender, NavigationEventArgs e)
    {
      currentPage = navigationPage.CurrentPage;
      // Example: the root plus one pushed page gives 2. One pop brings it back to 1, and IsRoot
      // becomes true.
      _counter++;
    }

    public Task NavigateToViewModelAsync(object viewModel, bool animated = true)
    {
      // Off the main thread the call reruns itself through InvokeOnMainThreadAsync, so view
      // lookup, binding and the push all happen on the main thread.
      if (MainThread.IsMainThread)
      {
        var element = ViewLocator.LocateForModel(viewModel, null, null);

        Page page = element as Page;
        // The located view must be a Page or a ContentView; anything else throws
        // NotSupportedException before any binding.
        if (page == null && !(element is ContentView))
        {
          throw new NotSupportedException(string.Format("{0} does not inherit from either {1} or {2}.", element.GetType(), typeof(Page), typeof(ContentView)));
        }

        ViewModelBinder.Bind(viewModel, element, null);

        // A ContentView is handed to CreateContentPage, and the page it returns is pushed instead.
        if (element is ContentView contentView)
        {
          page = CreateContentPage(contentView, viewModel);
        }

        return navigationPage.PushAsync(page, animated);
      }
      else
        return MainThread.InvokeOnMainThreadAsync(() => NavigateToViewModelAsync(viewModel, animated));
    }

    /// <summary>
    /// Same steps as the object overload, but this one runs on the calling thread without switching
    /// to the main thread.
    /// </summary>
    public Task NavigateToViewModelAsync<T>(T viewModel, bool animated = true)
    {
      var element = ViewLocator.LocateForModel(viewModel, null, null);

      Page page = element as Page;
      if (page == null && !(element is ContentView))
      {
        throw new NotSupportedException(string.Format("{0} does not inherit from either {1} or {2}.", element.GetType(), typeof(Page), typeof(ContentView)));
      }

      ViewModelBinder.Bind(viewModel, element, null);

      if (element is ContentView contentView)
      {
        page = CreateContentPage(contentView, viewModel);
      }

      return navigationPage.PushAsync(page, animated);
    }

    /// <summary>
    /// Like the overload above, with the view chosen for the context.
    /// </summary>
    public Task NavigateToViewModelAsync<T>(T viewModel, string context, bool animated = true)
    {
      var element = ViewLocator.LocateForModel(viewModel, null, context);

      Page page = element as Page;
      if (page == null && !(element is ContentView))
      {
        throw new NotSupportedException(string.Format("{0} does not inherit from either {1} or {2}.", element.GetType(), typeof(Page), typeof(ContentView)));
      }

      // The binder gets the same context that the lookup used.
      ViewModelBinder.Bind(viewModel, element, context);

      if (element is ContentView contentView)
      {
        page = CreateContentPage(contentView, viewModel);
      }

      return navigationPage.PushAsync(page, animated);
    }

    public Task NavigateToViewAsync<T>(T view, bool animated = true) where T : Page
    {
      // This method works the other way round: the view is given, and its view model is located
      // and bound to it before the push.
      var viewModel = ViewModelLocator.LocateForView(view);
      ViewModelBinder.Bind(viewModel, view, null);

      return navigationPage.PushAsync(view, animated);
    }
    
    public Task NavigateToViewModelModally<T>(T viewModel, bool animated = true)
    {
      var element = ViewLocator.LocateForModel(viewModel, null, null);

      Page page = element as Page;
      if (page == null && !(element is ContentView))
      {
        throw new NotSupportedException(string.Format("{0} does not inherit from either {1} or {2}.", element.GetType(), typeof(Page), typeof(ContentView)));
      }

      ViewModelBinder.Bind(viewModel, element, null);

      if (element is ContentView contentView)
      {
        page = CreateContentPage(contentView, viewModel);
      }


      // Pushes onto the modal stack rather than the navigation stack.
      return navigationPage.Navigation.PushModalAsync(page, animated);
    }

    public void GoBackModally()
    {
      navigationPage.Navigation.PopModalAsync();

    }

    public Task ShowMessage(string title, string text, string cancelCaption)
    {
      // Dialogs appear on the cached currentPage, which is the top page as of the last push or pop
      // event. Off the main thread, the call is marshalled there.
      if (MainThread.IsMainThread)
        return currentPage.DisplayAlert(title, text, cancelCaption);
      else
        return MainThread.InvokeOnMainThreadAsync(() => currentPage.DisplayAlert(title, text, cancelCaption));
    }

    public async Task<bool> ShowMessage(string title, string text, string acceptCaption, string cancelCaption)
    {
      if (MainThread.IsMainThread)
        return await currentPage.DisplayAlert(title, text, acceptCaption, cancelCaption);
      else
        return await MainThread.InvokeOnMainThreadAsync<bool>(() => currentPage.DisplayAlert(title, text, acceptCaption, cancelCaption));
    }

    public async Task<string> ShowActions(string title, string acceptCaption, string cancelCaption, params string[] strings)
    {
      // DisplayActionSheet takes the cancel button before the destruction button, so cancelCaption
      // is passed second and acceptCaption fills the destruction slot. The result is the text of
      // the tapped button.
      if (MainThread.IsMainThread)
        return await currentPage.DisplayActionSheet(title, cancelCaption, acceptCaption, strings);
      else
        return await MainThread.InvokeOnMainThreadAsync(() => currentPage.DisplayActionSheet(title, cancelCaption, acceptCaption, strings));

    }

    public async Task<string> ShowDialog(string title, string text, string acceptCaption, string cancelCaption)
    {
      // Here text is the prompt's message, and the result is the text the user entered.
      if (MainThread.IsMainThread)
        return await currentPage.DisplayPromptAsync(title, text, acceptCaption, cancelCaption);
      else
        return await MainThread.InvokeOnMainThreadAsync(() => currentPage.DisplayPromptAsync(title, text, acceptCaption, cancelCaption));

    }

    /// <summary>
    /// True only while exactly one page is counted on the stack.
    /// </summary>
    public bool IsRoot => _counter == 1;

    private int _counter = 0;

    public async Task GoBackWithOutCloseAsync(bool animated = true)
    {
      await navigationPage.PopAsync(animated);
    }

    public async Task<bool> CanCloseAsync()
    {
      // Only a current page whose binding context implements IGuardClose can refuse; any other
      // page, or no page at all, allows closing.
      if (navigationPage.CurrentPage?.BindingContext is IGuardClose guard)
      {
        if (!await guard.CanCloseAsync(System.Threading.CancellationToken.None))
        {
          return false;
        }
      }

      return true;
    }
  }
}
