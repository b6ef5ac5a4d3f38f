using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace PrireNor.Commons.Collections
{
    /// <summary>
    /// Helpers for lists. Contains, AddIfNotExists and RemoveIfExists are extension methods.
    /// </summary>
    public static class ListUtils
    {
        #region Public actions

        /// <summary>
        /// Performs a type-check add for the specified <paramref name="oCollection"/> of type <typeparamref name="T"/> to the list.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="oCollection"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArrayTypeMismatchException">
        /// An entry of <paramref name="oCollection"/> is not of type <typeparamref name="T"/>.
        /// </exception>
        public static void AddRange<T>(List<T> oList, IEnumerable oCollection)
        {
            // Validate jagged collection
            if (oCollection == null) { throw new ArgumentNullException(); }

            // Type-check and cast entries.
            IEnumerator eEnumera = oCollection.GetEnumerator();
            // The collection is non-generic, so each entry is read as object and checked before it
            // is added.
            while (eEnumera.MoveNext())
            {
                object oValue = eEnumera.Current;
                // `is` is false for null, so a null entry throws ArrayTypeMismatchException even
                // when T is a reference type. Entries added before the failing one stay in the
                // list.
                if (!(oValue is T))
                {
                    throw new ArrayTypeMismatchException();
                }

                oList.Add((T)oValue);
            }
        }

        /// <summary>
        /// Converts a collection to a readable string using a custom separator
        /// </summary>
        /// <param name="olList"></param>
        /// <param name="sSeparator"></param>
        /// <returns></returns>
        public static string JoinToString<T>(IList<T> olList, string sSeparator)
        {
            // Joins the whole list, so the range check below always holds.
            return JoinToString(olList, sSeparator, 0, olList.Count);
        }
        /// <summary>
        /// Converts a collection to a readable string using a custom separator
        /// </summary>
        /// <param name="olList"></param>
        /// <param name="sSeparator"></param>
        /// <returns></returns>
        public static string JoinToString<T>(IList<T> olList, string sSeparator, int iStartIndex, int iCount)
        {
            // Validate list
            if (olList.Count == 0)
            {
                // An empty list returns "" before the range check, which would otherwise fail for
                // any start index.
                Trace.Assert(iStartIndex == 0 && iCount == 0);
                return string.Empty;
            }
            // The start index must be inside the list. Count 5, start 1, count 3 joins items 1 to
            // 3, while start 5 with count 0 fails the assertion. A null item appends nothing:
            // ["a", null, "c"] with ", " gives "a, , c".
            Trace.Assert((iStartIndex >= 0 && iStartIndex < olList.Count && iStartIndex + iCount <= olList.Count));

            // Holds the result
            StringBuilder sTmp = new StringBuilder();

            // Add all values
            for (int iPos = iStartIndex; iPos < (iStartIndex + iCount); iPos++)
            {
                // Add separator?
                if (iPos != iStartIndex) { sTmp.Append(sSeparator); }

                // Append value
                sTmp.Append(olList[iPos]);
            }

            // Return the result
            return sTmp.ToString();
        }
        #endregion

        #region Conversion methods

        /// <summary>
        /// Determines whether an element is in the Collection.
        /// </summary>
        /// <param name="itemToSearch">
        /// <para>The element to locate in the current collection.</para>
        /// </param>
        public static bool Contains<T>(this IEnumerable<T> collection, T itemToSearch, IEqualityComparer<T> comparer)
        {
            bool contains = false;

            foreach (T value in collection)
            {
                // The comparer is called with the list item first and the searched item second.
                if (comparer.Equals(value, itemToSearch))
                {
                    contains = true;
                    break;
                }
            }

            return contains;
        }
        /// <summary>
        /// Adds an item to the List if not exists.
        /// </summary>
        /// <param name="olList"></param>
        /// <param name="oValue"></param>
        public static void AddIfNotExists<T>(this List<T> olList, T oValue)
        {
            // Uses the default equality of T.
            if (!olList.Contains(oValue))
            {
                olList.Add(oValue);
            }
        }
        /// <summary>
        /// Adds an item to the List if not exists using a comparer.
        /// </summary>
        /// <param name="olList"></param>
        /// <param name="oValue"></param>
        public static void AddIfNotExists<T>(this List<T> olList, T oValue, IEqualityComparer<T> oComparer)
        {
            // Resolves to the comparer-based Contains in this class and is a linear scan.
            if (!olList.Contains(oValue, oComparer))
            {
                olList.Add(oValue);
            }
        }
        /// <summary>
        /// Removes an item from the List if exists using a comparer.
        /// </summary>
        /// <param name="olList"></param>
        /// <param name="oValue"></param>
        public static void RemoveIfExists<T>(this List<T> olList, T oValue, IEqualityComparer<T> oComparer)
        {
            // Exists value
            if (oValue == null)
            {
                // A null value is a no-op, even when the list holds nulls the comparer would
                // match.
                return;
            }

            // Remove value
            for (int iPos = 0; iPos < olList.Count; iPos++)
            {
                if (oComparer.Equals(olList[iPos], oValue))
                {
                    olList.RemoveAt(iPos);
                    // Only the first match is removed: [x, x] leaves one x.
                    break;
                }
            }
        }

        #endregion

    }
}
