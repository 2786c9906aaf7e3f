// Stands in for Xamarin.Essentials.MainThread: the main thread is the one the host gives Xamarin.Forms as its UI thread.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Follows Device, as on a phone, where both mean the platform's UI thread. Before the host has
    /// set Xamarin.Forms up, every thread counts as the main thread and calls run where they are.
    /// </summary>
    public static class MainThread
    {
        public static bool IsMainThread
        {
            get
            {
                try
                {
                    return !Device.IsInvokeRequired;
                }
                catch (InvalidOperationException)
                {
                    return true;
                }
            }
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) =>
            IsMainThread ? funcTask() : Device.InvokeOnMainThreadAsync(funcTask);

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask) =>
            IsMainThread ? funcTask() : Device.InvokeOnMainThreadAsync(funcTask);
    }
}
