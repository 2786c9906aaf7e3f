// Stand-in for Caliburn.Micro.Xamarin.Forms: the Message.Attach attached property.
using System.Linq;
using global::Xamarin.Forms;

namespace Caliburn.Micro.Xamarin.Forms
{
    /// <summary>
    /// Message.Attach="[Event Clicked] = [Action Save($this.Text, 'true')]; [Event ...] = [...]"
    /// hooks each named event of the element to a method of the nearest bound view model.
    /// "Event" and "Action" may be left out.
    /// </summary>
    public static class Message
    {
        public static readonly BindableProperty AttachProperty =
            BindableProperty.CreateAttached("Attach", typeof(string), typeof(Message), null, propertyChanged: OnAttachChanged);

        public static string GetAttach(BindableObject bindable) => (string)bindable.GetValue(AttachProperty);

        public static void SetAttach(BindableObject bindable, string value) => bindable.SetValue(AttachProperty, value);

        /// <summary>Each Attach text is a fixed literal, so it is set once and never replaced.</summary>
        private static void OnAttachChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ActionMessage.Parse((string)newValue).ToList().ForEach(message => message.Attach(bindable));
        }
    }
}
