using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Commons.Collections
{
    /// <summary>
    /// Extends the capabilities of a SortedList generic class
    /// </summary>
    public class CSortedList<TKey, TValue> : SortedList<TKey, TValue>
    {
        #region Constructors
        /// <summary>
        /// Creates an empty CSortedList object with the default initial capacity and uses the default IComparer.
        /// </summary>
        public CSortedList()
            : base()
        {
        }
        /// <summary>
        /// Creates an empty CSortedList object with the default initial capacity and uses the default IComparer.
        /// </summary>
        /// <param name="comparer">The IComparer implementation to use when comparing keys, or null to use the default Comparer<TKey>.</param>
        public CSortedList(IComparer<TKey> comparer)
            : base(comparer)
        {
        }
        /// <summary>
        /// Creates a CSortedList object containing elements copied from the specified dictionary. The elements are sorted according to the IComparer<TKey> interface implemented by the key type.
        /// </summary>
        /// <param name="dictionary">The dictionary whose elements are copied to the new CSortedList.</param>
        public CSortedList(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {
        }
        /// <summary>
        /// Creates an empty CSortedList object with the specified initial capacity and uses the default IComparer.
        /// </summary>
        /// <param name="capacity">The initial number of entries that this CSortedList can contain.</param>
        public CSortedList(int capacity)
            : base(capacity)
        {
        }
        /// <summary>
        /// Creates a CSortedList object containing elements copied from the specified dictionary. The elements are sorted according to a specific comparer that extends the IComparer<TKey> generic interface.
        /// </summary>
        /// <param name="dictionary">The dictionary whose elements are copied to the new CSortedList.</param>
        /// <param name="comparer">The IComparer<TKey> implementation to use when comparing keys, or null to use the default Comparer<TKey>.</param>
        public CSortedList(IDictionary<TKey, TValue> dictionary, IComparer<TKey> comparer)
            : base(dictionary, comparer)
        {
        }
        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Indicates if an Item exists
        /// </summary>
        /// <param name="oMatch">Match Predicate</param>
        /// <returns></returns>
        public bool ExistsValue(Predicate<TValue> oMatch)
        {
            // A null predicate throws NullReferenceException, not ArgumentNullException. Handlers
            // written for the latter will not catch it.
            if (oMatch == null)
            {
                throw new NullReferenceException("Null match predicate");
            }

            // Values are scanned in key order and the scan stops at the first match.
            foreach (TValue oValue in this.Values)
            {
                if (oMatch(oValue))
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Find a value that satisfies a delegate.
        /// </summary>
        /// <param name="oMatch">Match Predicate</param>
        /// <returns></returns>
        public TValue FindValue(Predicate<TValue> oMatch)
        {
            if (oMatch == null)
            {
                throw new NullReferenceException("Null match predicate");
            }
            foreach (TValue oValue in this.Values)
            {
                if (oMatch(oValue))
                {
                    return oValue;
                }
            }
            // When nothing matches the result is default(TValue). That cannot be told apart from a
            // matching value that is itself null or 0.
            return default(TValue);
        }
        /// <summary>
        /// Find all values that satisfy a delegate.
        /// </summary>
        /// <param name="dMatch">Match Predicate</param>
        /// <returns></returns>
        public CList<TValue> FindAllValues(Predicate<TValue> dMatch)
        {
            if (dMatch == null)
            {
                throw new NullReferenceException("Null match predicate");
            }
            // Matches are collected in key order. An empty list or no match gives an empty list,
            // never null.
            CList<TValue> olResult = new CList<TValue>();
            foreach (TValue oValue in this.Values)
            {
                if (dMatch(oValue))
                {
                    olResult.Add(oValue);
                }
            }
            return olResult;
        }

        /// <summary>
        /// Returns the maximum value in the list using a comparer function
        /// </summary>
        /// <param name="oComparer"></param>
        /// <returns></returns>
        public TValue GetMaximumValue(IComparer<TValue> oComparer)
        {
            return GetMaximumValue(new Comparison<TValue>(oComparer.Compare));
        }
        /// <summary>
        /// Returns the maximum value in the list using a comparer function
        /// </summary>
        /// <param name="oComparer"></param>
        /// <returns></returns>
        public TValue GetMaximumValue(Comparison<TValue> oComparer)
        {
            // The empty check must come before Values[0], which would otherwise throw out of
            // range.
            if (this.Count == 0)
            {
                throw new InvalidOperationException("Cannot calculate maximum value on empty list.");
            }
            // Only a strictly greater value replaces the current one, so ties keep the earliest by
            // key. Values [3, 7, 7] return the first 7.
            TValue tValue = this.Values[0];
            foreach (TValue otherValue in this.Values)
            {
                if (oComparer(tValue, otherValue) < 0)
                {
                    tValue = otherValue;
                }
            }
            return tValue;
        }
        /// <summary>
        /// Returns the minimum value in the list using a comparer function
        /// </summary>
        /// <param name="oComparer"></param>
        /// <returns></returns>
        public TValue GetMinimumValue(IComparer<TValue> oComparer)
        {
            return GetMinimumValue(new Comparison<TValue>(oComparer.Compare));
        }
        /// <summary>
        /// Returns the minimum value in the list using a comparer function
        /// </summary>
        /// <param name="oComparer"></param>
        /// <returns></returns>
        public TValue GetMinimumValue(Comparison<TValue> oComparer)
        {
            if (this.Count == 0)
            {
                throw new InvalidOperationException("Cannot calculate minimum value on empty list.");
            }
            // Only a strictly smaller value replaces the current one, so ties keep the earliest by
            // key.
            TValue tValue = this.Values[0];
            foreach (TValue otherValue in this.Values)
            {
                if (oComparer(tValue, otherValue) > 0)
                {
                    tValue = otherValue;
                }
            }
            return tValue;
        }

        /// <summary>
        /// Removes the values that satisfies a predicate
        /// </summary>
        public int RemoveAllValues(Predicate<TValue> dMatch)
        {
            // Validate match delegate
            if (dMatch == null)
            {
                throw new NullReferenceException("Null match predicate");
            }

            // Count the removals
            int iRemovals = 0;

            // Remove values
            int iPos = 0;
            // The index advances only when nothing was removed, because RemoveAt shifts later
            // entries down. Removing a and b from [a, b, c] checks position 0 three times.
            while (iPos < Count)
            {
                if (dMatch(Values[iPos]))
                {
                    RemoveAt(iPos);
                    iRemovals++;
                }
                else
                {
                    iPos++;
                }
            }

            // Return the number of removal operations
            return iRemovals;
        }
        #endregion

        #region Public overrides

        /// <summary>
        /// Determines whether the specified object is equal to the current instance.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            bool bEquals = false;

            CSortedList<TKey, TValue> oObj = obj as CSortedList<TKey, TValue>;
            if (oObj != null)
            {
                // base.Equals is reference equality and short-circuits for the same instance.
                // Otherwise the typed overload compares element-wise.
                bEquals = base.Equals(obj) || this.Equals(oObj);
            }

            return bEquals;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash is the reference-based one inherited from object. Two lists that compare
            // equal can therefore hash differently.
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Determines whether the specified CSortedList object is equal to the current object.
        /// </summary>
        /// <param name="obj">The CSortedList object to compare with the current object.</param>
        /// <returns></returns>
        public bool Equals(CSortedList<TKey, TValue> obj)
        {
            // Valid if collection has the same count
            bool bEquals = obj != null && this.Count == obj.Count;

            // Compare each value
            if (bEquals)
            {
                // Counts already match, so keys and values are compared position by position.
                for (int iPos = 0; iPos < this.Count; iPos++)
                {
                    if (!this.Keys[iPos].Equals(obj.Keys[iPos]))
                    {
                        bEquals = false;
                        break;
                    }
                    // Two nulls at the same position count as equal, and the loop moves on.
                    if (this.Values[iPos] != null || obj.Values[iPos] != null)
                    {
                        // A null on this side against a non-null value is unequal. Otherwise the
                        // value's own Equals decides.
                        if (this.Values[iPos] != null && this.Values[iPos].Equals(obj.Values[iPos]))
                        {
                            continue;
                        }
                        bEquals = false;
                        break;
                    }
                }
            }

            // Return the result
            return bEquals;
        }
        #endregion
    }
}
