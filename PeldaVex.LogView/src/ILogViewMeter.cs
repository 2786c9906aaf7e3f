/*
 * Declares a meter the log view can work with: its communication object, its logger tabs, its data
 * directory and a protected logger address.
 */
using PeldaVex.Common;
using PeldaVex.Interfaces;
using System.Collections.Generic;

namespace PeldaVex.LogView
{
    public interface ILogViewMeter : IMeter, IDevice
    {
        MeterCommunication MeterCommunication { get; set; }
        List<Common.ITaskTab> Loggers { get; }
        string DataDir { get; }
        uint ProtectedLoggerAddress { get; }
    }
}
