/*
 * Adds GetDescription to every enum. It returns the text of a DescriptionAttribute on the value's
 * field, or the value's name if there is none, and caches the answer per enum type and value.
 * Because it sits in the System namespace, it is in scope wherever System is imported.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace System
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The outer key is the enum type and the inner key is the boxed value. Entries are only
        /// added, never removed, so a ContainsKey check followed by the indexer stays valid.
        /// </summary>
        private static ConcurrentDictionary<Type, ConcurrentDictionary<Enum, string>> _descriptionDictionary = new ConcurrentDictionary<Type, ConcurrentDictionary<Enum, string>>();
        public static string GetDescription(this Enum value)
        {

            if (value == null)
                return null;

            var desc = value.ToString();
            var type = value.GetType();
                
            if(_descriptionDictionary.ContainsKey(type))
            {
                var descriptionByEnum = _descriptionDictionary[type];

                if (descriptionByEnum.ContainsKey(value))
                {
                    return descriptionByEnum[value];
                }
                else
                {
                    object[] attrs = null;
                    // GetField finds nothing for a combined flags value or an undefined number,
                    // whose ToString is not a field name, so such values keep their ToString text.
                    FieldInfo fieldInfo = type.GetField(desc);
                    if (fieldInfo != null)
                        attrs = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), true);
                    if (attrs != null && attrs.Length > 0)
                        desc = ((DescriptionAttribute)attrs[0]).Description;
                    
                    descriptionByEnum.TryAdd(value, desc);
                }
            }
            else
            {
                var descriptionByEnum = new ConcurrentDictionary<Enum, string>();
                object[] attrs = null;
                FieldInfo fieldInfo = type.GetField(desc);
                if (fieldInfo != null)
                    attrs = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), true);
                if (attrs != null && attrs.Length > 0)
                    desc = ((DescriptionAttribute)attrs[0]).Description;
                                
                descriptionByEnum.TryAdd(value, desc);

                // If another thread stored this type first, TryAdd fails and this inner dictionary
                // is dropped. The text is still returned; it is just not cached this time.
                _descriptionDictionary.TryAdd(type, descriptionByEnum);
            }

            return desc;

        }
    }
}
