// Stand-in for Caliburn.Micro.Xamarin.Forms: joins a view model to its view.
using Caliburn.Micro;
using global::Xamarin.Forms;

namespace Caliburn.Micro.Xamarin.Forms
{
    public static class ViewModelBinder
    {
        /// <summary>
        /// The view model becomes the view's binding context and the target of the Message.Attach
        /// actions inside it, and is told of its view. Activation follows the page's life: the
        /// NavigationPageAdapter activates on push and deactivates on pop, DisplayRootViewForAsync
        /// activates the root, and conductors activate the items shown through View.Model.
        /// </summary>
        public static void Bind(object viewModel, BindableObject view, object context)
        {
            view.SetValue(ActionMessage.TargetProperty, viewModel);
            view.BindingContext = viewModel;
            (viewModel as IViewAware)?.AttachView(view, context);
        }
    }
}
