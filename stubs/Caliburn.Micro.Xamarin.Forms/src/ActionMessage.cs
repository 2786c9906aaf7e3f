// Stand-in for Caliburn.Micro.Xamarin.Forms: the actions that Message.Attach hooks to events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Caliburn.Micro;
using global::Xamarin.Forms;

namespace Caliburn.Micro.Xamarin.Forms
{
    /// <summary>
    /// One "[Event E] = [Action M(p1, p2)]" message. When E fires, M is called on the nearest
    /// view model found by walking up from the element to one bound by ViewModelBinder (public or
    /// not, matched by name and parameter count). Parameters: $this[.Path], $dataContext[.Path],
    /// $selectedItem, a quoted literal ('true', '7') converted to the parameter's type.
    /// </summary>
    public class ActionMessage
    {
        /// <summary>When false, an action's exception is logged instead of thrown.</summary>
        public static bool ThrowsExceptions { get; set; } = true;

        internal static readonly BindableProperty TargetProperty =
            BindableProperty.CreateAttached("Target", typeof(object), typeof(ActionMessage), null);

        private static readonly Regex Syntax = new Regex(
            @"\[\s*(?:Event\s+)?(?<event>\w+)\s*\]\s*=\s*\[\s*(?:Action\s+)?(?<method>\w+)\s*(?:\((?<parameters>[^)]*)\))?\s*\]");

        private readonly string _eventName;
        private readonly string _methodName;
        private readonly string[] _parameters;
        private BindableObject _source;

        private ActionMessage(string eventName, string methodName, string[] parameters)
        {
            _eventName = eventName;
            _methodName = methodName;
            _parameters = parameters;
        }

        internal static IEnumerable<ActionMessage> Parse(string text)
        {
            return Syntax.Matches(text ?? string.Empty).Cast<Match>().Select(match => new ActionMessage(
                match.Groups["event"].Value,
                match.Groups["method"].Value,
                match.Groups["parameters"].Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(parameter => parameter.Trim()).Where(parameter => parameter.Length > 0).ToArray()));
        }

        internal void Attach(BindableObject element)
        {
            _source = element;
            var eventInfo = element.GetType().GetEvent(_eventName)
                ?? throw new InvalidOperationException($"{element.GetType()} has no event {_eventName}.");
            var handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this,
                typeof(ActionMessage).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic));
            eventInfo.AddEventHandler(element, handler);
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            try
            {
                // Unlike Caliburn, which looks for a Can-prefixed guard method or property and
                // skips the call when it answers false, this stub never looks for a guard and
                // always calls the method.
                var (target, method) = FindTarget();
                var values = method.GetParameters()
                    .Select((parameter, index) => ConvertTo(Evaluate(_parameters[index], eventArgs), parameter.ParameterType))
                    .ToArray();

                if (method.Invoke(target, values) is Task task)
                    Observe(task);
            }
            catch (Exception exception)
            {
                var cause = (exception as TargetInvocationException)?.InnerException ?? exception;
                if (ThrowsExceptions)
                    ExceptionDispatchInfo.Capture(cause).Throw();
                LogManager.GetLog(typeof(ActionMessage)).Error(cause);
            }
        }

        private static async void Observe(Task task)
        {
            try
            {
                await task;
            }
            catch (Exception exception) when (!ThrowsExceptions)
            {
                LogManager.GetLog(typeof(ActionMessage)).Error(exception);
            }
        }

        private (object Target, MethodInfo Method) FindTarget()
        {
            for (var node = _source; node != null; node = (node as Element)?.Parent)
            {
                var target = node.GetValue(TargetProperty);
                var method = target == null ? null : FindMethod(target);
                if (method != null)
                    return (target, method);
            }

            var context = _source.BindingContext;
            var fallback = context == null ? null : FindMethod(context);
            return fallback != null
                ? (context, fallback)
                : throw new InvalidOperationException($"No target found for method {_methodName}.");
        }

        private MethodInfo FindMethod(object target)
        {
            return target.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(method => method.Name == _methodName && method.GetParameters().Length == _parameters.Length);
        }

        private object Evaluate(string parameter, EventArgs eventArgs)
        {
            if (parameter.Length >= 2 && parameter[0] == '\'' && parameter[parameter.Length - 1] == '\'')
                return parameter.Substring(1, parameter.Length - 2);

            var path = parameter.Split('.');
            object value;
            // Only $this, $dataContext and $selectedItem are known here. Any other $ name, such as
            // $eventArgs, which Caliburn supports, throws InvalidOperationException in this stub.
            switch (path[0].ToLowerInvariant())
            {
                case "$this":
                    value = _source;
                    break;
                case "$datacontext":
                    value = _source.BindingContext;
                    break;
                case "$selecteditem":
                    value = PropertyOf(eventArgs, "SelectedItem") ?? PropertyOf(_source, "SelectedItem");
                    break;
                default:
                    throw new InvalidOperationException($"Unknown parameter {parameter} in {_methodName}.");
            }

            return path.Skip(1).Aggregate(value, PropertyOf);
        }

        private static object PropertyOf(object instance, string name)
        {
            return instance?.GetType().GetProperty(name)?.GetValue(instance);
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }
    }
}
