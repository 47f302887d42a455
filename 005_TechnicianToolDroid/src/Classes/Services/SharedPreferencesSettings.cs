/*
 * Stores settings in a private shared preferences file. Booleans are stored as booleans; any other
 * value is written as invariant-culture text and converted back to the requested type when read. A
 * key that is absent returns the caller's default.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using TechnicianTool.Core;

namespace TechnicianTool.Droid.Classes.Services
{
    /// <summary>
    /// The app's settings, kept in its shared preferences: flags as booleans, everything else as text.
    /// </summary>
    public class SharedPreferencesSettings : ISettings
    {
        private const string PreferencesName = "TechnicianTool.Settings";

        /// <summary>
        /// Fetched again on each access, so reads and writes always go to the same named file.
        /// </summary>
        private static ISharedPreferences Preferences => Application.Context.GetSharedPreferences(PreferencesName, FileCreationMode.Private);

        public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
        {
            var preferences = Preferences;
            if (!preferences.Contains(key))
                return defaultValue;

            if (typeof(T) == typeof(bool))
                return (T)(object)preferences.GetBoolean(key, false);

            // A double 2.5 is stored as "2.5" and read back as 2.5 whatever the phone's culture; a
            // target type that Convert.ChangeType cannot produce from a string throws.
            return (T)Convert.ChangeType(preferences.GetString(key, null), typeof(T), CultureInfo.InvariantCulture);
        }

        public bool AddOrUpdateValue(string key, object value)
        {
            var editor = Preferences.Edit();
            if (value is bool flag)
                editor.PutBoolean(key, flag);
            else
                editor.PutString(key, Convert.ToString(value, CultureInfo.InvariantCulture));

            // Commit writes synchronously and returns whether the write succeeded.
            return editor.Commit();
        }
    }
}
