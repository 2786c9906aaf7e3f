using System;
using System.Collections.Generic;

namespace Keystone.Utilities.Log
{
    /// <summary>
    /// Hands out the logger for a type. GetLog can be replaced (KeystoneBase does so when given a
    /// log factory); by default every type gets a logger that drops all messages.
    /// </summary>
    public static class LogManager
    {
        private static readonly ILog NullLogInstance = new NullLog();

        public static Func<Type, ILog> GetLog = type => NullLogInstance;

        private class NullLog : ILog
        {
            public void Info(string format, params object[] args)
            {
            }

            public void Warn(string format, params object[] args)
            {
            }

            public void Error(Exception exception)
            {
            }

            public void Error(string format, params object[] args)
            {
            }

            public void Frame(List<byte> frame, string msg, FrameLayer frameLayer)
            {
            }
        }
    }
}
