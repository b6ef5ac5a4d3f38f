using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.Documentation
{
    /// <summary>
    /// List of extended attribute definitions, looked up by attribute id.
    /// </summary>
    public class ExtendedAttributeCollection<TElementType> : List<ExtendedAttribute<TElementType>>
        where TElementType : IComparable
    {
        /// <summary>
        /// Gets the attribute with the given id, or null.
        /// </summary>
        public ExtendedAttribute<TElementType> this[Guid extendedAttributeId]
        {
            get { return GetItem(extendedAttributeId); }
        }

        public bool Contains(Guid extendedAttributeId)
        {
            return GetItem(extendedAttributeId) != null;
        }

        public void Remove(Guid extendedAttributeId)
        {
            ExtendedAttribute<TElementType> item = GetItem(extendedAttributeId);
            if (item != null)
                Remove(item);
        }

        /// <summary>
        /// Gets the position of the attribute with the given id, or -1.
        /// </summary>
        public int IndexOf(Guid extendedAttributeId)
        {
            return FindIndex(attribute => attribute.Id == extendedAttributeId);
        }

        /// <summary>
        /// Gets the attributes of the given type.
        /// </summary>
        public ExtendedAttribute<TElementType>[] FindByAttributeType(ExtendedAttributeType attributeType)
        {
            return FindAll(attribute => attribute.AttributeType == attributeType).ToArray();
        }

        private ExtendedAttribute<TElementType> GetItem(Guid extendedAttributeId)
        {
            foreach (ExtendedAttribute<TElementType> attribute in this)
            {
                if (attribute.Id.CompareTo(extendedAttributeId) == 0)
                    return attribute;
            }
            return null;
        }
    }
}
