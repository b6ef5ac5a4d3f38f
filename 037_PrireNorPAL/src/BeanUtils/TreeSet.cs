using System;
using System.Collections.Generic;

namespace PrireNor.PAL.BeanUtils
{
    /// <summary>
    /// TreeSet
    /// </summary>
    public class TreeSet<T>
    {
        /// <summary>
        /// A null comparer means T must implement IComparable, otherwise Sort throws.
        /// </summary>
        private System.Collections.Generic.IComparer<T> comparer;

        /// <summary>
        /// Items
        /// </summary>
        public List<T> Items
        {
            get { return items; }
        }

        private List<T> items = new List<T>();


        /// <summary>
        /// Constructor
        /// </summary>
        public TreeSet()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="itemsComparer">Comparer</param>
        public TreeSet(IComparer<T> itemsComparer)
        {
            comparer = itemsComparer;
        }
        
        /// <summary>
        /// Duplicates are kept, unlike a true set. Each Add re-sorts the whole list, costing O(n
        /// log n) per insert.
        /// </summary>
        public void Add(T newItem)
        {
            //to put something into our set, we add it 
            //and then sort. 
            //Note that we will only be using this to 
            //put things into the specially sorted areas,
            //but we do not assume it - so may be used as 
            //regular TreeSet
            items.Add(newItem);
        
            if (comparer == null)
            {
                items.Sort();
            }
            else
            {
                items.Sort(comparer);
            }
        }

        /// <summary>
        /// Verifies if an item is added in the list
        /// </summary>
        /// <param name="itemToFind">Item to find</param>
        /// <returns>Contains item</returns>
        public bool Contains(T itemToFind)
        {
            // Uses Equals, not the comparer.
            return items.Contains(itemToFind);
        }
    }
}
