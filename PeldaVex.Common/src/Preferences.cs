/*
 * Keeps two integer connection counters in the platform preference store through
 * Xamarin.Essentials, each under a key equal to its property name.
 */
namespace PeldaVex.Common
{
    public static class Preferences
    {
        public static int LogViewConnectCounter
        {
            get
            {
                int counter = 0;
                try
                {
                    // Reads default to 0, also when the store throws.
                    counter = Xamarin.Essentials.Preferences.Get("LogViewConnectCounter", 0);
                }
                catch
                {
                }

                return counter;
            }
            set
            {
                // Writes are not guarded, so a store error reaches the caller.
                Xamarin.Essentials.Preferences.Set("LogViewConnectCounter", value);
            }
        }

        public static int ConfigConnectCounter
        {
            get
            {
                int counter = 0;
                try
                {
                    counter = Xamarin.Essentials.Preferences.Get("ConfigConnectCounter", 0);
                }
                catch
                {
                }

                return counter;
            }
            set
            {
                Xamarin.Essentials.Preferences.Set("ConfigConnectCounter", value);
            }
        }
    }
}
