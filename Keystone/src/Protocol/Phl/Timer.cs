using System;
using System.Threading;

namespace Keystone.Protocol.Phl
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Single-shot timer built on System.Threading.Timer; it is created with Timeout.Infinite, so
    /// the timer stays disarmed until Start.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class Timer : ITimer
    {
        public event Action Elapsed;
        private System.Threading.Timer _timerThread;
        private int _timeout;

        public Timer()
        {
            _timeout = Timeout.Infinite;
            _timerThread = new System.Threading.Timer(OnTimeout, null, Timeout.Infinite, Timeout.Infinite);
        }

        public Timer(int timeout)
        {
            _timeout = timeout;
            _timerThread = new System.Threading.Timer(OnTimeout, null, Timeout.Infinite, Timeout.Infinite); //This will just create a threaded timer with a timeoutfunction.
        }

        public void SetTimeout(int timeout)
        {
            _timeout = timeout;
        }

        public void Start()
        {
            // A period of Timeout.Infinite makes the timer fire once rather than repeat.
            _timerThread.Change(_timeout, Timeout.Infinite);
        }

        public void Stop()
        {
            _timerThread.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void Restart()
        {
            // Disarming first cancels the pending due time before a fresh full timeout is set.
            _timerThread.Change(Timeout.Infinite, Timeout.Infinite);
            _timerThread.Change(_timeout, Timeout.Infinite);
        }

        private void OnTimeout(object state)
        {
            Elapsed?.Invoke();
        }
    }
}
