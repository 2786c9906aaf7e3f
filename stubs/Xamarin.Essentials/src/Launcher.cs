// Stands in for Xamarin.Essentials.Launcher: prints the address it would hand to the browser.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        /// <summary>
        /// The last address handed to the browser.
        /// </summary>
        public static Uri LastUri { get; private set; }

        public static Task OpenAsync(Uri uri)
        {
            LastUri = uri;
            Console.WriteLine($"Launcher: open {uri}");
            return Task.CompletedTask;
        }
    }
}
