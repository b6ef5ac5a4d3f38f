/*
 * Extends a list of elements with lookup, replacement and removal keyed by each element's Guid Id,
 * found by linear scan.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.Common {
    [Serializable()]
    public class ElementCollection<T> : List<T> where T : class, IElement {
        /// <summary>
        /// Getting returns the first item whose Id equals elementId, or null when none does.
        /// </summary>
        public virtual T this[Guid elementId] {
            get { 
                T result = default(T);
                foreach (T item in this) {
                    if (item.Id.CompareTo(elementId) == 0) {
                        result = item;
                        break;
                    }
                }
                return result;
            }
            // Setting overwrites the first match's position, or appends value when no item has
            // that Id.
            set { 
                T item = this[elementId]; 
                if (item != null) {
                    int index = IndexOf(item);
                    this[index] = value;
                }
                else {
                    Add(value);
                }
            }
        }

        public ElementCollection() {}

        public ElementCollection(IEnumerable<T> collection) : base(collection) { }

        /// <summary>
        /// Returns false when no item has that Id.
        /// </summary>
        public bool Remove(Guid elementId) {
            T item = this[elementId];
            return item == null ? false : Remove(item);
        }
    }
}
