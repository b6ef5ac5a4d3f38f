/*
 * LINQ-style helpers for sequences, lists and dictionaries. Every public method checks its
 * reference arguments first and throws ArgumentNullException. The string overloads pass identity
 * selectors into two joiners: one walks any sequence, the other walks an index range of an IList.
 * The dictionary overloads either overwrite existing keys or insert strictly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prirenor.UtilCommon;

namespace PrireNor.Commons
{
    public static class CollectionsExtensions
    {
        /// <summary>
        /// Runs the action on each element in enumeration order; an exception from the action stops
        /// the loop, and the elements before it stay processed.
        /// </summary>
        public static void ForEach<TSource>(this IEnumerable<TSource> source, Action<TSource> action)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            foreach (TSource currentElement in source)
            {
                action(currentElement);
            }
        }

        public static string ConcatToString(this IEnumerable<string> source, string separator)
        {
            return ConcatToString(source, separator, text => text);
        }

        public static string ConcatToString<TSource>(this IEnumerable<TSource> source,
            string separator, Func<TSource, string> selector)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (separator == null)
            {
                throw new ArgumentNullException("separator");
            }

            if (selector == null)
            {
                throw new ArgumentNullException("selector");
            }

            // The flag puts the separator only between elements: ["a","b"] with ", " gives "a, b",
            // and an empty sequence gives an empty string.
            bool first = true;
            StringBuilder sb = new StringBuilder();

            foreach (TSource currentElement in source)
            {
                if (!first)
                {
                    sb.Append(separator);
                }
                else
                {
                    first = false;
                }

                sb.Append(selector(currentElement));
            }

            return sb.ToString();
        }

        /// <summary>
        /// An IList&lt;string&gt; argument binds to this overload rather than the IEnumerable one,
        /// so it takes the index-based path over the whole list.
        /// </summary>
        public static string ConcatToString(this IList<string> list, string separator)
        {
            return ConcatToString(list, separator, text => text);
        }

        public static string ConcatToString(this IList<string> list, string separator, int startIndex, int count)
        {
            return ConcatToString(list, separator, startIndex, count, text => text);
        }

        public static string ConcatToString<TSource>(this IList<TSource> list,
            string separator, Func<TSource, string> selector)
        {
            return ConcatToString(list, separator, 0, list.Count, selector);
        }

        public static string ConcatToString<TSource>(this IList<TSource> list, string separator,
            int startIndex, int count, Func<TSource, string> selector)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            if (separator == null)
            {
                throw new ArgumentNullException("separator");
            }

            if (selector == null)
            {
                throw new ArgumentNullException("selector");
            }

            // On an empty list, the only range Check.IsTrue is asked to accept is start 0 with
            // count 0.
            if (list.Count == 0)
            {
                Check.IsTrue(startIndex == 0 && count == 0);
                return string.Empty;
            }

            // The range must lie inside the list and startIndex must name an existing element, so
            // on a non-empty list an empty range starting at Count is not accepted.
            Check.IsTrue(startIndex >= 0 && startIndex < list.Count && startIndex + count <= list.Count);

            StringBuilder sb = new StringBuilder();

            // Example: list ["a","b","c","d"], separator "-", startIndex 1 and count 2 visit i = 1
            // and 2 and return "b-c".
            for (int i = startIndex, c = startIndex + count; i < c; i++)
            {
                if (i != startIndex)
                {
                    sb.Append(separator);
                }

                sb.Append(selector(list[i]));
            }

            return sb.ToString();
        }

        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary,
            IEnumerable<KeyValuePair<TKey, TValue>> newElements)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException("dictionary");
            }

            if (newElements == null)
            {
                throw new ArgumentNullException("newElements");
            }

            foreach (var currentElement in newElements)
            {
                TValue value;

                // An existing key is removed and re-added, so new values overwrite old ones; when
                // newElements repeats a key, its last value is kept.
                if (dictionary.TryGetValue(currentElement.Key, out value))
                {
                    dictionary.Remove(currentElement.Key);
                }

                dictionary.Add(currentElement.Key, currentElement.Value);
            }
        }

        public static void AddRange<TSource, TKey>(this IDictionary<TKey, TSource> dictionary,
            IEnumerable<TSource> newElements, Func<TSource, TKey> keySelector)
        {
            // Stores each element itself as the value under its selected key.
            AddRange(dictionary, newElements, keySelector, source => source);
        }

        public static void AddRange<TSource, TKey, TElement>(this IDictionary<TKey, TElement> dictionary,
            IEnumerable<TSource> newElements, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException("dictionary");
            }

            if (newElements == null)
            {
                throw new ArgumentNullException("newElements");
            }

            if (keySelector == null)
            {
                throw new ArgumentNullException("keySelector");
            }

            if (elementSelector == null)
            {
                throw new ArgumentNullException("elementSelector");
            }

            // Unlike the key/value overload, this calls Add directly. A key already present or
            // repeated in newElements makes Add throw, and the elements added before it stay in
            // place.
            foreach (var currentElement in newElements)
            {
                dictionary.Add(keySelector(currentElement), elementSelector(currentElement));
            }
        }
    }
}
