// Stands in for Xamarin.Essentials.Vibration: prints the vibration it would make.
using System;

namespace Xamarin.Essentials
{
    public static class Vibration
    {
        public static void Vibrate() => Vibrate(TimeSpan.FromMilliseconds(500));

        public static void Vibrate(TimeSpan duration) => Console.WriteLine($"Vibration: {duration.TotalSeconds:0.##} s");
    }
}
