/*
 * Compares TSource values by a projected key: both sides go through the converter, and the keys
 * are compared with EqualityComparer<TKey>.Default, so equality and hashing stay consistent. For
 * example, projecting strings to their length makes "ab" and "cd" equal.
 */
using System;
using System.Collections.Generic;
using Prirenor.UtilCommon;

namespace PrireNor.Commons.Collections.Comparers
{
    /// <summary>
    /// Implements a generic comparer that converts the informed object using a delegate
    /// </summary>
    public class ConvertEqualityComparer<TSource, TKey> : IEqualityComparer<TSource>
    {
        public ConvertEqualityComparer(Func<TSource, TKey> converter)
        {
            // Control parameters
            Check.IsNotNull(converter);

            ConverterMethod = converter;
        }

        public Func<TSource, TKey> ConverterMethod { get; private set; }

        /// <summary>
        /// These explicit implementations are reachable only through
        /// IEqualityComparer&lt;TSource&gt;.
        /// </summary>
        bool IEqualityComparer<TSource>.Equals(TSource x, TSource y)
        {
            return EqualityComparer<TKey>.Default.Equals(ConverterMethod(x), ConverterMethod(y));
        }

        int IEqualityComparer<TSource>.GetHashCode(TSource obj)
        {
            return EqualityComparer<TKey>.Default.GetHashCode(ConverterMethod(obj));
        }
    }
}
