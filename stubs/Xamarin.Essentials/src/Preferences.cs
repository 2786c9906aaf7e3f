// Stands in for Xamarin.Essentials.Preferences: key/value settings kept in a file, so they outlive the run.
using System;
using System.Globalization;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Every value is kept as text in one file, and numbers are written and read with the invariant
    /// culture, unlike the platform stores behind Xamarin.Essentials, which keep each type
    /// natively.
    /// </summary>
    public static class Preferences
    {
        private static readonly PreferenceFile Store = new PreferenceFile("preferences");

        public static bool ContainsKey(string key) => Store.Get(key) != null;

        public static void Remove(string key) => Store.Set(key, null);

        public static void Clear() => Store.Change(values => values.Clear());

        public static string Get(string key, string defaultValue) => Store.Get(key) ?? defaultValue;

        public static bool Get(string key, bool defaultValue) =>
            bool.TryParse(Store.Get(key), out var value) ? value : defaultValue;

        public static int Get(string key, int defaultValue) =>
            int.TryParse(Store.Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;

        /// <summary>
        /// Kept as DateTime.ToBinary, so the kind survives.
        /// </summary>
        public static DateTime Get(string key, DateTime defaultValue) =>
            long.TryParse(Store.Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? DateTime.FromBinary(value) : defaultValue;

        /// <summary>
        /// A null value removes the key.
        /// </summary>
        public static void Set(string key, string value) => Store.Set(key, value);

        public static void Set(string key, bool value) => Store.Set(key, value.ToString());

        public static void Set(string key, int value) => Store.Set(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, DateTime value) => Store.Set(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
    }
}
