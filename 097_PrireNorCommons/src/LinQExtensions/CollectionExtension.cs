/*
 * Collection helpers: one builds a HashSet of keys chosen from each item, the other appends every
 * element of one collection to another.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Commons.LinQExtensions
{
    public static class CollectionExtension
    {
        public static HashSet<K> ToHashSet<T, K>(this IEnumerable<T> collection, Func<T, K> selector) {
            HashSet<K> hashes = new HashSet<K>();
            foreach (var item in collection) {
                // Items whose selected keys repeat are dropped without error, since HashSet.Add
                // just returns false.
                hashes.Add(selector.Invoke(item));
            }

            return hashes;
        }

        public static void AddRange<T>(this ICollection<T> collection, ICollection<T> secondCollection) {
            // Elements are added one at a time through the target's own Add, so its rules on
            // duplicates apply.
            foreach (T element in secondCollection) {
                collection.Add(element);
            }
        }
    }
}
