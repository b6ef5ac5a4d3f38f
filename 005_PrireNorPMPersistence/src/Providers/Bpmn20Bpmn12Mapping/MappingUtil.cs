/*
 * Helpers that thin out lists of mapped elements.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
    internal static class MappingUtil
    {
        /// <summary>
        /// Rebuilds the given list in place, so every holder of the same list instance sees the
        /// result.
        /// </summary>
        public static void RemoveDuplicatesFromlist<T>(List<T> list)
        {
            var newList = RemoveDuplicates(list);
            list.Clear();
            list.AddRange(newList);
        }

        /// <summary>
        /// Remove the duplicates in a List element
        /// </summary>
        /// <returns>A list without duplicates</returns>
        public static List<T> RemoveDuplicates<T>(IEnumerable<T> list)
        {
            var returnValue = new List<T>();
            foreach (var element in list)
            {
                // An element is kept only if no equal element and no element of the same runtime
                // type was kept before it, so at most one element per type survives. For example,
                // [taskA, taskB, eventC] gives [taskA, eventC].
                if (returnValue.Find(e => e.Equals(element)) == null)
                {
                    if (!returnValue.Exists(
                        e => e.GetType().Equals(element.GetType())))
                    {
                        returnValue.Add(element);
                    }
                }
            }

            return returnValue;
        }
    }
}
