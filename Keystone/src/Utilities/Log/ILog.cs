/*
 * Logging contract: Info, Warn and one Error overload take a format string with arguments, the
 * other Error overload takes an Exception, and Frame logs a byte list with a message tagged by
 * FrameLayer.
 */
using System;
using System.Collections.Generic;

namespace Keystone.Utilities.Log
{
    public interface ILog
    {
        void Info(string format, params object[] args);

        void Warn(string format, params object[] args);

        void Error(Exception exception);

        void Error(string format, params object[] args);

        void Frame(List<byte> frame, string msg, FrameLayer frameLayer);
    }
}
