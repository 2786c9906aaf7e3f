/*
 * Defines the meter contract used for configuration. It combines IMeter and IDevice with a
 * settable communication link and a list of register tabs. It also adds two setup-loop calls that
 * report failure through out strings.
 */
using System.Collections.Generic;
using PeldaVex.Common;
using PeldaVex.Interfaces;


namespace PeldaVex.ConfigView
{
    public interface IConfigViewMeter : IMeter, IDevice
    {
        MeterCommunication MeterCommunication { get; set; }
        List<IRegisterTab> Registers { get; }
        bool EnterSetupLoop(out string errorMessage, out string stackTraceIfError);
        bool IsSetupLoopPossible(out string errorMessage, out string stackTraceIfError);
    }
}
