/*
 * Binds one register value to the UI, with validation and a state that compares the value to the
 * first value read. Setting Value compares it with FirstValue, runs every rule through Validate,
 * and picks ReadOk, ValueChanged or ValidationError. Validate rebuilds Errors and IsValid each
 * time. ReadOk only means unchanged when FirstValue holds the originally read value.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeldaVex.ConfigView
{
    public class VerifyAbleRegisterViewModel<T> : PropertyChangedBase, IValidate<T> where T : IComparable<T>
    {
        private IItems _registerItem;

        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>>();

        /// <summary>
        /// Raises no change notification; Validate replaces the list rather than filling it.
        /// </summary>
        public List<string> Errors { get; set; } = new List<string>();

        private bool _isEnabled = true;
        public bool IsEnabled 
        { 
            get => _isEnabled;
            set => Set(ref _isEnabled, value);
        }

        private bool _isValid = true;
        public bool IsValid
        {
            get => _isValid;
            set => Set(ref _isValid, value);
        }

        private string _name;

        private RegisterState _registerState = RegisterState.NotInitialized;

        public VerifyAbleRegisterViewModel(string name, IItems registerItem, params IValidationRule<T>[] validators)
        {
            _name = name;
            _registerItem = registerItem;
            
            Validations.AddRange(validators);
        }

        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }
        
        public virtual bool Validate()
        {
            // Clears the previous list object first, so anything holding the old reference sees it
            // emptied.
            Errors.Clear();

            // Deferred until ToList, which runs each rule once against the current Value.
            IEnumerable<string> errorMessages = Validations.Where(v => !v.Validate(Value))
                                                           .Select(v => v.ValidationMessage);

            Errors = errorMessages.ToList();
            IsValid = !Errors.Any();
            return IsValid;
        }

        private T _value;

        public T Value
        {
            get => _value; 
            set
            {
                // A value equal to FirstValue is marked ReadOk even if validation fails, though
                // IsValid still reflects the rules. For example, with FirstValue 5, setting 7
                // gives ValueChanged and setting 5 again gives ReadOk.
                if (FirstValue.CompareTo(value) == 0)
                {
                    Set(ref _value, value);
                    RegisterState = RegisterState.ReadOk;
                    Validate();
                    return;
                }
                // Set returns false when the value is unchanged, so setting the same value again
                // keeps the state as ValueChanged or ValidationError.
                if (Set(ref _value, value))
                {
                    RegisterState = RegisterState.ValueChanged;
                    if (!Validate())
                    {
                        RegisterState = RegisterState.ValidationError;
                    }
                }
                else
                {
                    // Validation is re-run on an unchanged value, so changed rules can move the
                    // state between ValueChanged and ValidationError.
                    RegisterState = Validate() ? RegisterState.ValueChanged : RegisterState.ValidationError;
                }
            }
        }

        public T FirstValue { get; set; }

        public RegisterState RegisterState
        {
            get => _registerState; 
            set => Set(ref _registerState, value);
        }

        public override string ToString()
        {
            // A null Value formats as an empty string.
            return String.Format("{0}", Value);
        }

        public string Id => _registerItem.Id.ToString();

        /// <summary>
        /// Only null or empty input has an effect; any other string leaves Value untouched.
        /// </summary>
        public void FormatValue(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                Value = default;
                // Forces a notification, because Set raises none when Value was already default.
                NotifyOfPropertyChange(nameof(Value));
            }
        }
    }
}
