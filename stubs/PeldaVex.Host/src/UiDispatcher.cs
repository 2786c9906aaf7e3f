// Stand-in for the Android head's main (UI) thread: one thread that runs queued work in order.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace PeldaVex.Host
{
    /// <summary>
    /// Work posted here runs on one thread that carries its own SynchronizationContext, so awaits
    /// started there come back to it. An exception escaping a work item (an async void handler,
    /// for example) is written to the error output instead of ending the process.
    /// </summary>
    internal sealed class UiDispatcher : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;

        public UiDispatcher()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        public bool IsUiThread => Thread.CurrentThread == _thread;

        public void Enqueue(Action action) => _queue.Add(action);

        public override void Post(SendOrPostCallback callback, object state) => Enqueue(() => callback(state));

        public override void Send(SendOrPostCallback callback, object state)
        {
            if (IsUiThread)
            {
                callback(state);
                return;
            }

            using (var done = new ManualResetEventSlim())
            {
                Exception failure = null;
                Enqueue(() =>
                {
                    try { callback(state); }
                    catch (Exception exception) { failure = exception; }
                    finally { done.Set(); }
                });
                done.Wait();
                if (failure != null)
                    throw failure;
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    Console.Error.WriteLine($"Unhandled exception on the UI thread: {exception}");
                }
            }
        }
    }
}
