/*
 * Base view model for one tab on screen, wrapping an IRegisterTab and exposing Value, IsEnabled
 * and RegisterState, which raise change notifications through Caliburn.Micro's Set. Subclasses
 * implement reading, writing and dictionary serialization, and Requirements is taken straight from
 * the wrapped tab.
 */
using System.Collections.Generic;
using Caliburn.Micro;

namespace PeldaVex.ConfigView
{
    public abstract class RegisterViewModel : PropertyChangedBase
    {
	    protected IRegisterTab _register;
        private bool _isEnabled = true;
        /// <summary>
        /// Starts as NotInitialized until a subclass reads, edits or writes a value.
        /// </summary>
        private RegisterState _registerState = RegisterState.NotInitialized;
        private object _value;

        protected RegisterViewModel(IRegisterTab registerTab)
        {
	        _register = registerTab;
        }

        public string Context { get; set; }
        public string Name { get; set; }

        public virtual bool IsEnabled
        {
            get => _isEnabled;
            set => Set(ref _isEnabled, value);
        }
        
        public object Value
        {
            get => _value;
            set => Set(ref _value, value);
        }

        /// <summary>
        /// FirstValue and PrettyValue are plain properties and raise no change notification, unlike
        /// Value.
        /// </summary>
        public object FirstValue { get; set; }
        public object PrettyValue { get; set; }

        public virtual RegisterState RegisterState
        {
            get => _registerState;
            set => Set(ref _registerState, value);
        }

        public abstract bool GetValue( out string errorMessage, out string stackTraceIfError);
        public abstract bool SetValue( out string errorMessage, out string stackTraceIfError);
        public abstract void SerializeValue(Dictionary<string, string> values);
        public abstract void DeserializeValue(Dictionary<string, string> values);
        public Requirements Requirements => _register.Requirements;
        public virtual void Clear()
        {
        }
    }
}
