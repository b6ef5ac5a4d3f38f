using System;
using System.Collections.Generic;

namespace Prirenor.UtilCommon
{
    /// <summary>
    /// Collection helpers of <see cref="UtilCommons"/> that Prirenor.Injection needs; moved here from
    /// Prirenor.UtilCommon so the two assemblies build without a cycle (UtilCommons inherits them).
    /// </summary>
    public class CollectionUtilCommons
    {
        /// <summary>
        /// Delegate used in the <see cref="EnumerableToDictionary<TSource, TKey>(IEnumerable<TSource>, KeySelectorDelegate<TSource, TKey>)"/> method
        /// </summary>
        /// <typeparam name="TSource">Type of the elements</typeparam>
        /// <typeparam name="TKey">Type of the key contained in the element</typeparam>
        /// <param name="source">Element from which the key will be retrieved</param>
        /// <returns>Key retrieved from the source element</returns>
        public delegate TKey KeySelectorDelegate<TSource, TKey>(TSource source);

        /// <summary>
        /// Delegate used in the <see cref="EnumerableToDictionary<TSource, TKey, TValue>(IEnumerable<TSource>, KeySelectorDelegate<TSource, TKey>, ValueSelectorDelegate<TSource, TValue>)"/> method
        /// </summary>
        /// <typeparam name="TSource">Type of the elements</typeparam>
        /// <typeparam name="TValue">Type of the key-value pair</typeparam>
        /// <param name="source">Element from which the key-value pair will be retrieved</param>
        /// <returns>Key-value pair retrieved from the source element</returns>
        public delegate TValue ValueSelectorDelegate<TSource, TValue>(TSource source);

        /// <summary>
        /// Converts enumerable to dictionary
        /// </summary>
        /// <typeparam name="TSource">The type of the elements of the source collection.</typeparam>
        /// <typeparam name="TKey">The type of the key to be identified in the TSource elements</typeparam>
        /// <param name="source">Source collection.</param>
        /// <param name="keySelector">The key selection method.</param>
        /// <returns>A Dictionary<TKey, TSource></returns>
        public static Dictionary<TKey, TSource> EnumerableToDictionary<TSource, TKey>(IEnumerable<TSource> source, KeySelectorDelegate<TSource, TKey> keySelector)
        {
            return EnumerableToDictionary(source, keySelector, delegate(TSource x) { return x; }, null);
        }

        /// <summary>
        /// Converts enumerable to dictionary
        /// </summary>
        /// <typeparam name="TSource">The type of the elements of the source collection.</typeparam>
        /// <typeparam name="TKey">The type of the key to be identified in the TSource elements</typeparam>
        /// <param name="source">Source collection.</param>
        /// <param name="keySelector">The key selection method.</param>
        /// <param name="comparer">An object to compare keys.</param>
        /// <returns>A Dictionary<TKey, TSource> </returns>
        public static Dictionary<TKey, TSource> EnumerableToDictionary<TSource, TKey>(IEnumerable<TSource> source, KeySelectorDelegate<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            return EnumerableToDictionary(source, keySelector, delegate(TSource x) { return x; }, comparer);
        }

        /// <summary>
        /// Converts enumerable to dictionary
        /// </summary>
        /// <typeparam name="TValue">The type of the value returned by elementSelector.</typeparam>
        /// <typeparam name="TSource">The type of the elements of source.</typeparam>
        /// <typeparam name="TKey">The type of the key returned by keySelector.</typeparam>
        /// <param name="source">Source collection.</param>
        /// <param name="keySelector">The key selection method.</param>
        /// <param name="elementSelector">The value selector method</param>
        /// <returns>A Dictionary<TKey, TValue></returns>
        public static Dictionary<TKey, TValue> EnumerableToDictionary<TSource, TKey, TValue>(IEnumerable<TSource> source, KeySelectorDelegate<TSource, TKey> keySelector, ValueSelectorDelegate<TSource, TValue> elementSelector)
        {
            return EnumerableToDictionary(source, keySelector, elementSelector, null);
        }

        /// <summary>
        /// Converts enumerable to dictionary
        /// </summary>
        /// <typeparam name="TValue">The type of the value returned by elementSelector.</typeparam>
        /// <typeparam name="TSource">The type of the elements of source.</typeparam>
        /// <typeparam name="TKey">The type of the key returned by keySelector.</typeparam>
        /// <param name="source">Source collection.</param>
        /// <param name="keySelector">The key selection method.</param>
        /// <param name="elementSelector">The value selector method</param>
        /// <param name="comparer">An object to compare keys.</param>
        /// <returns>A  Dictionary<TKey, TValue></returns>
        public static Dictionary<TKey, TValue> EnumerableToDictionary<TSource, TKey, TValue>(IEnumerable<TSource> source, KeySelectorDelegate<TSource, TKey> keySelector, ValueSelectorDelegate<TSource, TValue> elementSelector, IEqualityComparer<TKey> comparer)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (keySelector == null) throw new ArgumentNullException("keySelector");
            if (elementSelector == null) throw new ArgumentNullException("elementSelector");

            Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>(comparer);
            foreach (TSource el in source)
                result.Add(keySelector(el), elementSelector(el));

            return result;
        }

        ///  <summary>
        ///  Removes duplicates from a given list.
        ///  This is for checking that the contents of the objects are equal and not just is the same instance.
        ///  <remarks>Elements of the given list MUST implement "Equals" method</remarks>
        /// </summary>
        /// <typeparam name="T">Type of the list collection</typeparam>
        /// <param name="list">The list of which duplicates will be removed</param>
        public static List<T> RemoveDuplicates<T>(IEnumerable<T> list)
        {
            List<T> result = new List<T>();

            foreach (T element in list)
            {
                if (!result.Exists(delegate(T e) { return e.Equals(element); }))
                {
                    result.Add(element);
                }
            }
            return result;
        }
    }
}
