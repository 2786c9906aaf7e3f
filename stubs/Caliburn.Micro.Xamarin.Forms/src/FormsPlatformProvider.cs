// Stand-in for Caliburn.Micro.Xamarin.Forms: Caliburn's platform provider on Xamarin.Forms.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using global::Xamarin.Forms;

namespace Caliburn.Micro.Xamarin.Forms
{
    internal class FormsPlatformProvider : IPlatformProvider
    {
        public bool InDesignMode => false;

        public bool PropertyChangeNotificationsOnUIThread => true;

        public void BeginOnUIThread(System.Action action) => Device.BeginInvokeOnMainThread(action);

        public void OnUIThread(System.Action action)
        {
            if (Device.IsInvokeRequired)
                Device.InvokeOnMainThreadAsync(action).GetAwaiter().GetResult();
            else
                action();
        }

        public Task OnUIThreadAsync(Func<Task> action) => Device.IsInvokeRequired ? Device.InvokeOnMainThreadAsync(action) : action();

        public object GetFirstNonGeneratedView(object view) => view;

        // A Forms view is complete once its constructor has run, so it counts as loaded when attached.
        public void ExecuteOnFirstLoad(object view, Action<object> handler) => handler(view);

        public void ExecuteOnLayoutUpdated(object view, Action<object> handler) => handler(view);

        public Func<CancellationToken, Task> GetViewCloseAction(object viewModel, ICollection<object> views, bool? dialogResult)
        {
            return cancellationToken => ScreenExtensions.TryDeactivateAsync(viewModel, true, cancellationToken);
        }
    }
}
