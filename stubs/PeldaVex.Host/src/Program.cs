// Stand-in for the Android head (003): the program's entry point.
using System;
using Xamarin.Forms;

namespace PeldaVex.Host
{
    public static class Program
    {
        /// <summary>Starts the app and runs it until the input ends (Ctrl+D).</summary>
        public static void Main(string[] args)
        {
            HostApp.Start();
            while (Console.ReadLine() != null)
            {
            }
            Device.InvokeOnMainThreadAsync(() => { }).Wait();
        }
    }
}
