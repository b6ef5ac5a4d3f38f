/*
 * Reads and caches the DescriptionAttribute text of enum values, which the algorithms use to build
 * their prefixes. Results are kept in a two-level concurrent dictionary keyed first by enum type
 * and then by value, so reflection normally runs once per value. A value without the attribute
 * falls back to its name.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Reflection;

namespace Prirenor.Crypto.Encrypt
{
    internal static class EnumExtensions
    {
        /// <summary>
        /// The outer key is the enum's runtime type and the inner key is the boxed value.
        /// ConcurrentDictionary lets several threads read and add entries at the same time.
        /// </summary>
        private static ConcurrentDictionary<Type, ConcurrentDictionary<Enum, string>> _descriptionDictionary = new ConcurrentDictionary<Type, ConcurrentDictionary<Enum, string>>();

        /// <summary>
        /// Gets the description attribute text of an enum value
        /// </summary>
        /// <param name="value">The enum value</param>
        /// <returns>The description of the enum value, or its name when it has none</returns>
        public static string GetDescription(this Enum value)
        {
            if (value != null)
            {
                var result = value.ToString();
                var type = value.GetType();
                // Two threads can both miss here and both compute the text. TryAdd keeps the first
                // entry, and the other thread still returns its own, identical result.
                if (_descriptionDictionary.ContainsKey(type))
                {
                    var descriptions = _descriptionDictionary[type];
                    if (descriptions.ContainsKey(value))
                    {
                        return descriptions[value];
                    }
                    else
                    {
                        object[] attribs = null;
                        // GetField uses the name from ToString to find the enum member. An
                        // undefined numeric value has no such field, so null comes back and the
                        // plain ToString text is used.
                        FieldInfo fi = type.GetField(result);
                        if (fi != null)
                        {
                            attribs = fi.GetCustomAttributes(typeof(DescriptionAttribute), true);
                        }

                        if ((attribs != null) && (attribs.Length > 0))
                        {
                            // Only the first DescriptionAttribute counts. For CRYPT_4 this gives
                            // "CRYPT.4:".
                            result = ((DescriptionAttribute)attribs[0]).Description;
                        }

                        descriptions.TryAdd(value, result);
                    }
                }
                else
                {
                    ConcurrentDictionary<Enum, string> descriptions = new ConcurrentDictionary<Enum, string>();
                    object[] attribs = null;

                    FieldInfo fi = type.GetField(result);
                    if (fi != null)
                    {
                        attribs = fi.GetCustomAttributes(typeof(DescriptionAttribute), true);
                    }

                    if ((attribs != null) && (attribs.Length > 0))
                    {
                        result = ((DescriptionAttribute)attribs[0]).Description;
                    }

                    descriptions.TryAdd(value, result);
                    _descriptionDictionary.TryAdd(type, descriptions);
                }

                return result;
            }

            // A null enum reference returns null instead of throwing.
            return null;
        }
    }
}
