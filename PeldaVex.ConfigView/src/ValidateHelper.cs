/*
 * Declares typed validation rules and an object that runs them and keeps errors.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView
{
    public interface  IValidate<T>
    {
        List<IValidationRule<T>> Validations { get; }
        List<string> Errors { get; set; }

        bool Validate();

        /// <summary>
        /// True if no validation failsed
        /// </summary>
        bool IsValid { get; set; }
    }

    /// <summary>
    /// The in modifier lets a rule written for a base type serve as a rule for a derived type.
    /// </summary>
    public interface IValidationRule<in T>
    {
        string ValidationMessage { get; set; }
        bool Validate(T value);
    }
}
