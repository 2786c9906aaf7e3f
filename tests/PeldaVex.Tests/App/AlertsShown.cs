using System;
using System.Collections.Concurrent;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PeldaVex.Tests.AppStart
{
    /// <summary>
    /// Records the title and message of each page alert while it lives (the host's Dialogs still
    /// answers them).
    /// </summary>
    internal sealed class AlertsShown : IDisposable
    {
        private readonly ConcurrentQueue<(string Title, string Message)> alerts = new ConcurrentQueue<(string, string)>();

        public AlertsShown() =>
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => alerts.Enqueue((alert.Title, alert.Message)));

        public (string Title, string Message)[] All => alerts.ToArray();

        public bool Contains(string title, string message) => All.Contains((title, message));

        public void Dispose() => MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
    }
}
