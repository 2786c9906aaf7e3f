/*
 * Stores a count of login attempts in Xamarin.Essentials preferences under the key
 * "LogInAttemptCounter". Reads fall back to zero when no value is stored or when the preference
 * store throws.
 */
namespace PeldaVex.Mobile.Login.Common
{
    public static class Preferences
    {
        public static int LogInAttemptCounter
        {
            get
            {
                int value = 0;
                try
                {
                    value = Xamarin.Essentials.Preferences.Get(nameof(LogInAttemptCounter), 0);

                }
                catch { }
                return value;
            }
            set
            {
                Xamarin.Essentials.Preferences.Set(nameof(LogInAttemptCounter), value);
            }
        }
    }
}
