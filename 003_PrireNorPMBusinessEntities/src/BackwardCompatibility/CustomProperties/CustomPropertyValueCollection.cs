/*
 * Extends a list of CustomPropertyValue items with lookup, a membership test and removal keyed by
 * CustomPropertyId. All three go through one linear scan that returns the first matching item or
 * null.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties
{
    public class CustomPropertyValueCollection : List<CustomPropertyValue>
    {
        /// <summary>
        /// Returns null rather than throwing when no item has the id.
        /// </summary>
        public CustomPropertyValue this[Guid customPropertyId]
        {
            get
            {
                return GetItem(customPropertyId);
            }
        }

        public bool Contains(Guid customPropertyId)
        {
            return GetItem(customPropertyId) != null;
        }

        /// <summary>
        /// Removes only the first match, so a later item with the same id stays in the list.
        /// </summary>
        public void Remove(Guid customPropertyId)
        {
            CustomPropertyValue customPropertyValue = GetItem(customPropertyId);
            if (customPropertyValue != null)
                base.Remove(customPropertyValue);
        }

        private CustomPropertyValue GetItem(Guid customPropertyId)
        {
            foreach (CustomPropertyValue customPropertyValue in this)
            {
                if (customPropertyValue.CustomPropertyId.CompareTo(customPropertyId) == 0)
                    return customPropertyValue;
            }
            return null;
        }
    }
}
