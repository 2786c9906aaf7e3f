using System;
using System.Threading;

namespace Keystone.Protocol.Phl
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Single-shot timer built on System.Threading.Timer; -1 means infinite, so the timer stays
    /// disarmed until Start.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class Timer : ITimer
    {
        public event Action Elapsed;
        private System.Threading.Timer _timerThread;
        private int _timeout;

        public Timer()
        {
            _timeout = -1;
            _timerThread = new System.Threading.Timer(OnTimeout, null, -1, -1);
        }

        public Timer(int timeout)
        {
            _timeout = timeout;
            _timerThread = new System.Threading.Timer(OnTimeout, null, -1, -1); //This will just create a threaded timer with a timeoutfunction.
        }

        public void SetTimeout(int timeout)
        {
            _timeout = timeout;
        }

        public void Start()
        {
            // A period of -1 makes the timer fire once rather than repeat.
            _timerThread.Change(_timeout, -1);
        }

        public void Stop()
        {
            _timerThread.Change(-1, -1);
        }

        public void Restart()
        {
            // Disarming first cancels the pending due time before a fresh full timeout is set.
            _timerThread.Change(-1, -1);
            _timerThread.Change(_timeout, -1);
        }

        private void OnTimeout(object state)
        {
            Elapsed?.Invoke();
        }
    }
}
