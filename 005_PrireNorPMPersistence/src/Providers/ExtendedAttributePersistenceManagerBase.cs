/*
 * Shared persistence for extended attributes, stored as XML files. A single attribute and a whole
 * attribute set can each be saved and loaded. When a single attribute cannot be read in the
 * current format, the load falls back to an older-format reader that subclasses supply.
 * DeserializeExtendedAttributes reads the XML and then links each order list to the attribute
 * objects named by its ids. UpdateExtendedAttributeElementTypes points an attribute at the
 * element-type items of a given collection. It then places the attribute into those items' order
 * lists.
 */
using System;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Interfaces;

namespace PrireNor.PM.Persistence.Providers
{
    public abstract class ExtendedAttributePersistenceManagerBase<TElementType> : IExtendedAttributePersistenceManager<TElementType> where TElementType :IComparable
    {
        /// <summary>
        /// Subclasses read the file in an earlier format and return it as the current type. It is
        /// called only when the current-format read of a single attribute fails.
        /// </summary>
        protected abstract ExtendedAttribute<TElementType> LoadExtendedAttributeFromPreviousVersion(string fileName);
        public abstract SerializableExtendedAttributes<TElementType> LoadExtendedAttributes(string fileName);

        /// <summary>
        /// The XML holds only attribute ids inside each order. This step fills ExtendedAttributes
        /// from the shared collection so that orders hold the real objects.
        /// </summary>
        protected SerializableExtendedAttributes<TElementType> DeserializeExtendedAttributes(string fileName)
        {
            SerializableExtendedAttributes<TElementType> serializableExtendedAttributes = PersistenceUtil.DeserializeFromXml<SerializableExtendedAttributes<TElementType>>(fileName);

            // A file with no order section is returned as it is, with no linking.
            if (serializableExtendedAttributes.SerializableExtendedAttributeOrder != null)
            {
                foreach (ExtendedAttributeOrder<TElementType> extendedAttributeOrder in serializableExtendedAttributes.SerializableExtendedAttributeOrder)
                {
                    foreach (Guid extendedAttributeId in extendedAttributeOrder.ExtendedAttributeIds)
                    {
                        ExtendedAttribute<TElementType> extendedAttribute =
                            serializableExtendedAttributes.SerializableExtendedAttributeCollection[extendedAttributeId];

                        // An id with no matching attribute is skipped, so an order can end up with
                        // fewer attributes than ids.
                        if (extendedAttribute != null)
                        {
                            extendedAttributeOrder.ExtendedAttributes.Add(
                                extendedAttribute);
                        }
                    }
                }
            }

            return serializableExtendedAttributes;
        }

        public virtual ExtendedAttribute<TElementType> LoadExtendedAttribute(string fileName)
        {
            try
            {
                // Any exception during the current-format read, not only a format mismatch, leads
                // to the previous-version loader below.
                return PersistenceUtil.DeserializeFromXml<ExtendedAttribute<TElementType>>(fileName);
            }
            catch
            {
                return LoadExtendedAttributeFromPreviousVersion(fileName);
            }
        } 

        public virtual void PersistExtendedAttribute(ExtendedAttribute<TElementType> extendedAttribute, string fileName)
        {
            PersistenceUtil.SerializeToXml(extendedAttribute, fileName);
        }

        public virtual void PersistExtendedAttributes(SerializableExtendedAttributes<TElementType> serExtendedAttributes, string fileName)
        {
            PersistenceUtil.SerializeToXml(serExtendedAttributes, fileName);
        }

        public virtual void UpdateExtendedAttributeElementTypes(ExtendedAttribute<TElementType> extendedAttribute, AttributeElementCollection<TElementType> elementTypes)
        {
            // The items are copied to an array first because ElementTypes is cleared and refilled
            // while this loop runs.
            var attElementTypeTemp = extendedAttribute.ElementTypes.ToArray();
            extendedAttribute.ElementTypes.Clear();
            foreach (AttributeElementTypeItem<TElementType> elemento in attElementTypeTemp)
            {
                AttributeElementTypeItem<TElementType> item = null;
                // Custom artifact items are matched by their type id. All other items are matched
                // by their element type value, so each one is replaced by the collection's item
                // for the same key.
                if (String.Compare(elemento.ElementType.ToString(),"CustomArtifact") == 0)
                {
                    item = elementTypes.GetOrCreateItem(elemento.CustomArtifactTypeId.Value);
                }
                else
                {
                    item = elementTypes.GetOrCreateItem(elemento.ElementType);
                }
                extendedAttribute.ElementTypes.Add(item);
            }

            // This second pass runs after ElementTypes holds the collection's items. It updates
            // those items' order lists, not the items that were removed.
            foreach (var elementType in extendedAttribute.ElementTypes)
            {
                // Looks up the entry for this attribute's Id. If the attribute is found, it is
                // swapped for this instance, so each order refers to the updated object. If it is
                // missing (-1), the order is left unchanged.
                var index = elementType.AttributesOrder.ExtendedAttributes.IndexOf(extendedAttribute.Id);
                if (index != -1)
                {
                    elementType.AttributesOrder.ExtendedAttributes[index] = extendedAttribute;
                }
            }
        }
    }
}
