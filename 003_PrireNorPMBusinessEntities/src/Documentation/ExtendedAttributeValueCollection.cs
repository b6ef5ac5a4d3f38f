using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.Documentation
{
    /// <summary>
    /// List of extended attribute values, looked up by extended attribute id.
    /// </summary>
    public class ExtendedAttributeValueCollection : List<ExtendedAttributeValue>
    {
        /// <summary>
        /// Gets the value of the given extended attribute, or null.
        /// </summary>
        public ExtendedAttributeValue this[Guid extendedAttributeId]
        {
            get { return GetItem(extendedAttributeId); }
        }

        public bool Contains(Guid extendedAttributeId)
        {
            return GetItem(extendedAttributeId) != null;
        }

        public void Remove(Guid extendedAttributeId)
        {
            ExtendedAttributeValue item = GetItem(extendedAttributeId);
            if (item != null)
                Remove(item);
        }

        private ExtendedAttributeValue GetItem(Guid extendedAttributeId)
        {
            foreach (ExtendedAttributeValue value in this)
            {
                if (value.ExtendedAttributeId.CompareTo(extendedAttributeId) == 0)
                    return value;
            }
            return null;
        }
    }
}
