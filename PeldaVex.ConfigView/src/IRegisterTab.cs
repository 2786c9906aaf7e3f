/*
 * Defines a register tab that reads and writes one value through GetValue and SetValue. Each
 * returns false on failure and passes back a message and a stack trace. The file also holds the
 * enums that classify tabs, name their setup-mode or reset prerequisites, list register states and
 * list target-date meter kinds.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView
{
    public interface IRegisterTab
    {
        string Headline { get; }
        RegisterType RegisterType { get; }
        /// <summary>
        /// Names the setup-mode or reset condition attached to this tab.
        /// </summary>
        Requirements Requirements { get; }    
        List<IItems> RegisterItems { get; }
        /// <summary>
        /// The value comes back as an untyped object, so callers cast it to the type the specific
        /// tab produces.
        /// </summary>
        bool GetValue(out object value, out string errorMessage, out string stackTraceIfError);
        bool SetValue(object value, out string errorMessage, out string stackTraceIfError);
        uint MinVersion { get; }
    }

    public enum RegisterType
    {
        MeasuringUnit,
        FlowSensorPosition,
        DateAndTime,
        TargetDates,
        PrimaryAddress,
        CustomerAndMeterNumber,
        StandardRegister
    }

    public enum Requirements
    {
        None,
        RequiresSetupModePossible,
        RequiresSetupMode,
        RequiresSetupModeAndReset,
        RequiresReset
    }

    public enum RegisterState
    {
        Reading,
        ReadOk,
        ReadFailed,
        ValueChanged,
        EnterSetupLoopFailed,
        Programming,
        ProgrammingOk,
        ProgrammingFailed,
        NotInitialized,
        ValidationError, Currently, Last
    }

    public enum TargetDateMeterType
    {
        OnlyRegisters,
        MC302,
        MC302MinF9,
        MC402,
        MC601,
        MC602,
        MC801,
    }
}
