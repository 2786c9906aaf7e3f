// Stand-in for the Android head (PeldaVex.Droid): the program's entry point.
using System;
using Xamarin.Forms;

namespace PeldaVex.Host
{
    public static class Program
    {
        /// <summary>Starts the app and runs it until the input ends (Ctrl+D).</summary>
        public static void Main(string[] args)
        {
            // The rate-app mail goes to the relay stand-in on this machine unless a setting names another.
            using var relay = Environment.GetEnvironmentVariable("PELDAVEX_SMTP_HOST") == null ? SmtpRelay.SmtpRelayServer.Start() : null;
            if (relay != null)
            {
                Environment.SetEnvironmentVariable("PELDAVEX_SMTP_HOST", relay.Host);
                Environment.SetEnvironmentVariable("PELDAVEX_SMTP_PORT", relay.Port.ToString());
            }
            HostApp.Start();
            while (Console.ReadLine() != null)
            {
            }
            Device.InvokeOnMainThreadAsync(() => { }).Wait();
        }
    }
}
