using System;
using System.Collections;
using System.Collections.Generic;

namespace PrireNor.Commons
{
    // The persistence code calls these PrireNor.Commons helpers in extension form (and StringUtil, which
    // PrireNor.Commons does not hold): they hand on to PrireNor.Commons.UtilCommon.
    internal static class StringUtil
    {
        /// <summary>
        /// Tells whether the text is a Guid.
        /// </summary>
        public static bool IsGuid(this string text)
        {
            Guid guid;
            return !string.IsNullOrEmpty(text) && Guid.TryParse(text, out guid);
        }

        /// <summary>
        /// Joins the parts of a mixed-content text into one string.
        /// </summary>
        public static string AppendArray(this string[] texts)
        {
            return texts == null ? null : string.Concat(texts);
        }
    }

    internal static class UtilCommonExtensions
    {
        public static T CastTo<T>(this object subClassObject) where T : class
        {
            return UtilCommon.CastTo<T>(subClassObject);
        }

        public static string GetEnumName<TEnum>(this TEnum eVal)
        {
            return UtilCommon.GetEnumName(eVal);
        }

        public static TEnum ParseEnum<TEnum>(this string text)
        {
            return UtilCommon.ParseEnum<TEnum>(text);
        }

        public static Type GetImmediateSubClass(this Type type, Type baseType)
        {
            return UtilCommon.GetImmediateSubClass(type, baseType);
        }

        public static void RemoveDuplicatesFromlist<T>(this List<T> list)
        {
            UtilCommon.RemoveDuplicatesFromlist(list);
        }

        public static List<TOutput> ConvertAllEnumerable<TInput, TOutput>(this IEnumerable<TInput> collection, Converter<TInput, TOutput> converter)
        {
            return UtilCommon.ConvertAllEnumerable(collection, converter);
        }

        public static Dictionary<TKey, TSource> EnumerableToDictionary<TSource, TKey>(this IEnumerable<TSource> source, UtilCommon.KeySelectorDelegate<TSource, TKey> keySelector)
        {
            return UtilCommon.EnumerableToDictionary(source, keySelector);
        }

        /// <summary>
        /// Dictionary of the values <paramref name="valueSelector"/> picks, keyed by <paramref name="keySelector"/>;
        /// a repeated key throws, as Dictionary.Add does.
        /// </summary>
        public static Dictionary<TKey, TValue> EnumerableToDictionary<TSource, TKey, TValue>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector)
        {
            Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>();
            foreach (TSource item in source)
            {
                result.Add(keySelector(item), valueSelector(item));
            }
            return result;
        }
    }
}
