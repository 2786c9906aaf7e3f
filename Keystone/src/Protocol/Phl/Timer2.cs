/*
 * Single-shot timer over System.Timers.Timer with AutoReset off, so each Start or Restart raises
 * Elapsed once, on a thread-pool thread, after the stored timeout.
 */
using System;
using System.Timers;

namespace Keystone.Protocol.Phl
{
    internal class Timer2 : ITimer
    {
        public event Action Elapsed;

        private System.Timers.Timer _timer;
        private int _timeout;

        public Timer2()
        {
            _timer = new System.Timers.Timer();
            _timer.AutoReset = false;
            // The timeout starts at zero, so SetTimeout with a positive value must come first,
            // since Interval accepts only positive values.
            _timeout = 0;
            _timer.Elapsed += OnTimeout;
        }

        /// <summary>
        /// Calling Stop and then Start resets the countdown to the full interval.
        /// </summary>
        public void Restart()
        {
            _timer.Interval = _timeout;
            _timer.Stop();
            _timer.Start();
        }

        public void SetTimeout(int timeout)
        {
            _timeout = timeout;
            _timer.Interval = timeout;
        }

        public void Start()
        {
            _timer.Interval = _timeout;
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        private void OnTimeout(object sender, ElapsedEventArgs e)
        {
            Elapsed?.Invoke();
        }
    }
}
