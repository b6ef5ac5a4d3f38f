/*
 * Reads typed values from a CAppSettings by key and falls back to a caller-given default whenever
 * the key is missing or its text cannot be used. GetBoolean knows only a few literal words, while
 * GetValue hands the text to the TypeDescriptor converter for T using the invariant culture.
 */
using System;
using System.ComponentModel;

namespace Prirenor.Settings
{
    public static class CAppSettingsExtensions
    {
        public static bool GetBoolean(this CAppSettings settings, string key, bool defaultValue = false)
        {
            var value = settings[key];

            var result = defaultValue;

            // A null or empty value keeps the default, and so does any other text such as "yes",
            // because neither branch below sets the result for it.
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Equals("true", StringComparison.InvariantCultureIgnoreCase) || value.Equals("1", StringComparison.InvariantCultureIgnoreCase))
                    result = true;
                if (value.Equals("false", StringComparison.InvariantCultureIgnoreCase) || value.Equals("0", StringComparison.InvariantCultureIgnoreCase))
                    result = false;
            }
            return result;
        }

        public static T GetValue<T>(this CAppSettings settings, string key, T defaultValue = default)
        {
            var value = settings[key];
            // Only a missing key returns early; an empty string still goes to the converter.
            if (value == null)
                return defaultValue;

            try
            {
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
            }
            catch
            {
                // Any exception from the conversion, for example "abc" for an int, gives the
                // default instead of propagating.
                return defaultValue;
            }
        }
    }
}
