// Stand-in for Caliburn.Micro.Xamarin.Forms: the Message.Attach attached property.
using System.Collections.Generic;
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

        private static readonly BindableProperty MessagesProperty =
            BindableProperty.CreateAttached("Messages", typeof(List<ActionMessage>), typeof(Message), null);

        public static string GetAttach(BindableObject bindable) => (string)bindable.GetValue(AttachProperty);

        public static void SetAttach(BindableObject bindable, string value) => bindable.SetValue(AttachProperty, value);

        private static void OnAttachChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable.GetValue(MessagesProperty) as List<ActionMessage>)?.ForEach(message => message.Detach());

            var messages = ActionMessage.Parse((string)newValue).ToList();
            messages.ForEach(message => message.Attach(bindable));
            bindable.SetValue(MessagesProperty, messages);
        }
    }
}
