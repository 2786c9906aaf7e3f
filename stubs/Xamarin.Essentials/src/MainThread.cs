// Stands in for Xamarin.Essentials.MainThread: the main thread is the host's UI thread, known by its SynchronizationContext.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The first SynchronizationContext seen becomes the main one; while none has been seen, every
    /// thread counts as the main thread and calls run where they are.
    /// </summary>
    public static class MainThread
    {
        private static SynchronizationContext _main;

        public static bool IsMainThread
        {
            get
            {
                var current = SynchronizationContext.Current;
                if (_main == null && current != null)
                    Interlocked.CompareExchange(ref _main, current, null);
                return _main == null || current == _main;
            }
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) =>
            InvokeOnMainThreadAsync(async () =>
            {
                await funcTask();
                return true;
            });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            if (IsMainThread)
                return funcTask();

            var completion = new TaskCompletionSource<T>();
            _main.Post(async _ =>
            {
                try
                {
                    completion.SetResult(await funcTask());
                }
                catch (Exception e)
                {
                    completion.SetException(e);
                }
            }, null);
            return completion.Task;
        }
    }
}
