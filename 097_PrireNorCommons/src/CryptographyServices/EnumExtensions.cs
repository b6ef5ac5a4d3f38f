/*
 * Returns an enum value's DescriptionAttribute text, falling back to its name, and caches the
 * result per enum type and value in nested concurrent dictionaries, so reflection runs once per
 * value.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Enum Extensions
    /// </summary>
    internal static class EnumExtensions
    {
        /// <summary>
        /// The description dictionary
        /// </summary>
        private static ConcurrentDictionary<Type, ConcurrentDictionary<Enum, string>> _descriptionDictionary = new ConcurrentDictionary<Type, ConcurrentDictionary<Enum, string>>();

        /// <summary>
        /// Gets the enum value description.
        /// </summary>
        /// <param name="value">The enum value.</param>
        /// <returns>Description of the value or the value name if it was not found.</returns>
        public static string GetDescription(this Enum value)
        {
            string name = null;
            // A null value skips everything and returns null.
            if (value != null)
            {
                // The name is both the fallback result and the field name looked up; a combined
                // flags value such as "A, B" has no field, so its ToString text is returned as is.
                name = value.ToString();
                Type type = value.GetType();
                if (_descriptionDictionary.ContainsKey(type))
                {
                    ConcurrentDictionary<Enum, string> enumDictionaryDescription = _descriptionDictionary[type];
                    if(enumDictionaryDescription.ContainsKey(value))
                    {
                        return enumDictionaryDescription[value];
                    }

                    //It has not been calculated
                    object[] attributes = null;

                    FieldInfo info = type.GetField(name);

                    if (info != null)
                    {
                        // Inherited attributes are included, and only the first
                        // DescriptionAttribute is used.
                        attributes = info.GetCustomAttributes(typeof(DescriptionAttribute), true);
                    }

                    if (attributes != null && attributes.Length > 0)
                    {
                        name = ((DescriptionAttribute)attributes[0]).Description;
                    }

                    // TryAdd keeps the first stored text if another thread added the same value in
                    // the meantime; both threads computed the same text.
                    enumDictionaryDescription.TryAdd(value, name);
                }
                else
                {
                    ConcurrentDictionary<Enum, string> enumDictionaryDescription = new ConcurrentDictionary<Enum, string>();
                    object[] attributes = null;

                    FieldInfo info = type.GetField(name);

                    if (info != null)
                    {
                        attributes = info.GetCustomAttributes(typeof(DescriptionAttribute), true);
                    }

                    if (attributes != null && attributes.Length > 0)
                    {
                        name = ((DescriptionAttribute)attributes[0]).Description;
                    }
                    enumDictionaryDescription.TryAdd(value, name);
                    // If two threads see a new type at once, only one inner dictionary is kept, so
                    // the other thread's entry is dropped and recomputed on a later call; the
                    // returned text is still correct.
                    _descriptionDictionary.TryAdd(type, enumDictionaryDescription);
                }
            }

            return (name);
        }
    }
}
