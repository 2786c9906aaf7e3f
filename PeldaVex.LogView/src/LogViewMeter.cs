/*
 * Three abstract bases attach the same ILogViewMeter members (a list of logger tabs, a data
 * directory and a protected logger address) to three different meter base classes, so each of them
 * can be handled as a log-view meter. The constructors only forward their argument to the base.
 * The properties have protected setters and no initial values, so Loggers stays null and the
 * address stays 0 until a subclass assigns them.
 */
using PeldaVex.Common;
using PeldaVex.LogView.Common;
using System.Collections.Generic;

namespace PeldaVex.LogView 
{
    public abstract class LogViewMeter : Meter, ILogViewMeter
    {
        protected LogViewMeter(MeterCommunication loggerInteraction) : base(loggerInteraction) { }
        
        public List<ITaskTab> Loggers { get; protected set; }

        public string DataDir { get; protected set; }
        public uint ProtectedLoggerAddress { get; protected set; }
    }
    public abstract class LogViewMeterSingleRegisterVersion : MeterWithSingleRegisterVersion, ILogViewMeter
    {
        protected LogViewMeterSingleRegisterVersion(ClsMain loggerInteraction) : base(loggerInteraction) 
        {
        }

        public List<ITaskTab> Loggers { get; protected set; }

        public string DataDir { get; protected set; }
        public uint ProtectedLoggerAddress { get; protected set; }
    }

    public abstract class LogViewMeterDualRegisterVersion : MeterWithDualRegisterVersion, ILogViewMeter
    {
        protected LogViewMeterDualRegisterVersion(ClsMain loggerInteraction) : base(loggerInteraction)
        {
        }

        public List<ITaskTab> Loggers { get; protected set; }

        public string DataDir { get; protected set; }
        public uint ProtectedLoggerAddress { get; protected set; }
    }
}
