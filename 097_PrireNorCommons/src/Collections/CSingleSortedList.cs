using System.Collections.Generic;

namespace PrireNor.Commons.Collections
{
    /// <summary>
    /// Provides a single value sortedlist class
    /// </summary>
    public class CSingleSortedList<TKeyValue> : CSortedList<TKeyValue, TKeyValue>, ICollection<TKeyValue>
    {
        #region Constructors
        /// <summary>
        /// Creates an empty CSortedList object with the default initial capacity and uses the default IComparer.
        /// </summary>
        public CSingleSortedList()
            : base()
        {
        }

        /// <summary>
        /// Creates an empty CSortedList object with the default initial capacity and uses the specified IComparer.
        /// </summary>
        /// <param name="comparer"></param>
        public CSingleSortedList(IComparer<TKeyValue> comparer)
            : base(comparer)
        {
        }

        /// <summary>
        /// Creates a CSortedList containing elements copied from the specified collection and uses the default IComparer.
        /// </summary>
        /// <param name="collection"></param>
        public CSingleSortedList(ICollection<TKeyValue> collection)
        {
            // No comparer is passed here, so the default comparer is used. Duplicates throw: {3,
            // 1, 3} fails with ArgumentException on the second 3.
            AddRange(collection);
        }

        /// <summary>
        /// Creates a CSortedList containing elements copied from the specified collection and uses the default IComparer.
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="bOmmitExisting">indicates to insert the informed values in the collection, but omitting values that exist</param>
        public CSingleSortedList(ICollection<TKeyValue> collection, bool bOmmitExisting)
        {
            // With bOmmitExisting true, {3, 1, 3} gives a list holding 1 and 3.
            AddRange(collection, bOmmitExisting);
        }

        /// <summary>
        /// Creates an empty CSortedList object with the specified initial capacity and uses the default IComparer.
        /// </summary>
        /// <param name="capacity"></param>
        public CSingleSortedList(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Creates a CSortedList containing elements copied from the specified collection and uses the specified IComparer.
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="comparer"></param>
        public CSingleSortedList(ICollection<TKeyValue> collection, IComparer<TKeyValue> comparer)
            : base(comparer)
        {
            // The base constructor sets the comparer before AddRange runs, so both ordering and
            // duplicate detection use it.
            AddRange(collection);
        }

        /// <summary>
        /// Creates a CSortedList containing elements copied from the specified collection and uses the specified IComparer.
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="comparer"></param>
        /// <param name="bOmmitExisting">indicates to insert the informed values in the collection, but omitting values that exist</param>
        public CSingleSortedList(ICollection<TKeyValue> collection, IComparer<TKeyValue> comparer, bool bOmmitExisting)
            : base(comparer)
        {
            AddRange(collection, bOmmitExisting);
        }
        #endregion

        #region Add methods
        /// <summary>
        /// Adds the value to the sorted list, using it as its own key.
        /// </summary>
        /// <param name="oKeyValue">The Value to add to this sorted list.</param>
        public void Add(TKeyValue oKeyValue)
        {
            // Without omission a value already present throws ArgumentException from
            // SortedList.Add. A null value throws as well.
            Add(oKeyValue, false);
        }
        /// <summary>
        /// Adds the value to the sorted list, using it as its own key.
        /// </summary>
        /// <param name="oKeyValue">The Value to add to this sorted list.</param>
        /// <param name="bOmmitExisting">indicates to insert the informed values in the collection, but omitting values that exist</param>
        public void Add(TKeyValue oKeyValue, bool bOmmitExisting)
        {
            // When omitting, an existing value is skipped silently instead of throwing.
            if (bOmmitExisting)
            {
                if (!ContainsKey(oKeyValue)) { base.Add(oKeyValue, oKeyValue); }
            }
            else
            {
                base.Add(oKeyValue, oKeyValue);
            }
        }

        /// <summary>
        /// Adds the values of a collection to the sorted list.
        /// </summary>
        /// <param name="collection">The values to add to this sorted list.</param>
        public void AddRange(ICollection<TKeyValue> collection)
        {
            AddRange(collection, false);
        }
        /// <summary>
        /// Adds the values of a collection to the sorted list.
        /// </summary>
        /// <param name="collection">The values to add to this sorted list.</param>
        /// <param name="bOmmitExisting">indicates to insert the informed values in the collection, but omitting values that exist</param>
        public void AddRange(ICollection<TKeyValue> collection, bool bOmmitExisting)
        {
            // The collection must not be null. Capacity grows by the full incoming count even if
            // items are later skipped. Capacity 4 plus 3 incoming gives 7, so the loop does not
            // reallocate.
            Capacity += collection.Count;
            if (bOmmitExisting)
            {
                foreach (TKeyValue item in collection)
                {
                    // Earlier items from the same collection are already added when later ones are
                    // checked. This also drops repeats inside the input: {2, 2} adds one 2.
                    if (!ContainsKey(item))
                    {
                        Add(item);
                    }

                }
            }
            else
            {
                foreach (TKeyValue item in collection)
                {
                    // A duplicate throws partway through, and the items added before it stay in
                    // the list.
                    Add(item);
                }
            }
        }
        #endregion

        #region ICollection<TKeyValue> Members

        public bool Contains(TKeyValue item)
        {
            // Membership goes by key, so it uses this list's comparer rather than the values'
            // Equals.
            return ContainsKey(item);
        }
        public void CopyTo(TKeyValue[] array)
        {
            CopyTo(array, 0);
        }
        public void CopyTo(TKeyValue[] array, int arrayIndex)
        {
            // Keys are copied in sorted order.
            Keys.CopyTo(array, arrayIndex);
        }
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// This hides the base enumerator with `new`. foreach over a CSingleSortedList variable
        /// yields values, but through a SortedList or IDictionary reference it yields
        /// KeyValuePairs.
        /// </summary>
        public new IEnumerator<TKeyValue> GetEnumerator()
        {
            return Keys.GetEnumerator();
        }


        #endregion

        /// <summary>
        /// Returns the values contained both in this list and in the informed collection
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public CSingleSortedList<TKeyValue> Intersect(CSingleSortedList<TKeyValue> collection)
        {
            // The result takes this list's comparer, so its order and duplicate rules match this
            // list.
            CSingleSortedList<TKeyValue> oResult = new CSingleSortedList<TKeyValue>(Comparer);
            // Enumerating the argument uses the hiding enumerator above and yields values. Each
            // value is checked with this list's comparer.
            foreach (TKeyValue value in collection)
            {
                if (Contains(value))
                {
                    oResult.Add(value);
                }
            }
            return oResult;
        }

        public string JoinToString(string sSeparator)
        {
            return JoinToString(sSeparator, 0, Count);
        }
        public string JoinToString(string sSeparator, int iStartIndex, int iCount)
        {
            // Joins keys in sorted order. An empty list gives "", and the range is checked by
            // ListUtils with Trace.Assert.
            return ListUtils.JoinToString(this.Keys, sSeparator, iStartIndex, iCount);
        }
        public override bool Equals(object obj)
        {
            // The cast selects the element-wise CSortedList overload. Anything that is not a
            // CSortedList becomes null and compares unequal.
            return base.Equals(obj as CSortedList<TKeyValue, TKeyValue>);
        }
        public override int GetHashCode()
        {
            // The hash is the inherited one and is not derived from contents.
            return base.GetHashCode();
        }
        public bool Equals(CSingleSortedList<TKeyValue> obj)
        {
            return base.Equals(obj);
        }
    }
}
