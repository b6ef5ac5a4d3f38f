using System;
using System.Collections;
using System.Collections.Generic;

namespace PrireNor.Commons.Collections
{
    /// <summary>
    /// Defines a generic class to store values in a stack by providing some enhacements to the dotnet stack class
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CStack<T> : System.Collections.Generic.Stack<T>
    {
        #region Constructors
        /// <summary>
        /// Defines a new instance of the CStack class that is empty and has the default initial 
        /// capacity.
        /// </summary>
        public CStack()
        {
        }

        /// <summary>
        /// Defines a new instance of the CStack class that contains elements copied from the coll
        /// ection and has sufficient capacity to accommodate the number of elements copied.
        /// </summary>
        /// <param name="values">The enumerable whose elements are copied to the stack.</param>
        public CStack(IEnumerable<T> values)
            : base(values)
        {
        }

        /// <summary>
        /// Defines a new instance of the CStack class that is empty and has the specified initia
        /// l capacity or the default initial capacity, whichever is greater.
        /// </summary>
        /// <param name="capacity"></param>
        public CStack(int capacity)
            : base(capacity)
        {
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Determines whether an element is in the stack using a comparer.
        /// </summary>
        public bool Contains(T oItem, IEqualityComparer<T> oComparer)
        {
            // This is a linear scan from top to bottom. On an empty stack it returns false without
            // calling the comparer, but otherwise the comparer must not be null.
            return ListUtils.Contains(this, oItem, oComparer);
        }
        #endregion
    }
}
