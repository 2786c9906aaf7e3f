// Stand-in for Caliburn.Micro.Xamarin.Forms: View.Model and View.Context attached properties.
using global::Xamarin.Forms;

namespace Caliburn.Micro.Xamarin.Forms
{
    /// <summary>
    /// Setting View.Model on a ContentView or ContentPage locates the model's view (for
    /// View.Context), binds it and shows it as the host's content.
    /// </summary>
    public static class View
    {
        public static readonly BindableProperty ModelProperty =
            BindableProperty.CreateAttached("Model", typeof(object), typeof(View), null, propertyChanged: (host, oldValue, newValue) => Show(host));

        public static readonly BindableProperty ContextProperty =
            BindableProperty.CreateAttached("Context", typeof(object), typeof(View), null, propertyChanged: (host, oldValue, newValue) => Show(host));

        public static object GetModel(BindableObject bindable) => bindable.GetValue(ModelProperty);

        public static void SetModel(BindableObject bindable, object value) => bindable.SetValue(ModelProperty, value);

        public static object GetContext(BindableObject bindable) => bindable.GetValue(ContextProperty);

        public static void SetContext(BindableObject bindable, object value) => bindable.SetValue(ContextProperty, value);

        private static void Show(BindableObject host)
        {
            var model = GetModel(host);
            global::Xamarin.Forms.View content = null;

            if (model != null)
            {
                var context = GetContext(host);
                var view = ViewLocator.LocateForModel(model, host, context);

                // A page cannot sit inside another element: its content is shown instead.
                if (view is ContentPage page && page.Content != null)
                {
                    view = page.Content;
                    page.Content = null;
                }

                if (view is global::Xamarin.Forms.View located)
                {
                    ViewModelBinder.Bind(model, located, context);
                    content = located;
                }
                else
                {
                    content = new Label { Text = $"Cannot find view for {model.GetType()}." };
                }
            }

            // In this stub only ContentView and ContentPage hosts get the located view, and any
            // other host is left unchanged; Caliburn.Micro instead sets whatever property the
            // host's ContentProperty attribute names.
            if (host is ContentView contentView)
                contentView.Content = content;
            else if (host is ContentPage contentPage)
                contentPage.Content = content;
        }
    }
}
