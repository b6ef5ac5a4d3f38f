/*
 * Declares loading and saving of extended attributes by file name, either one ExtendedAttribute or
 * a SerializableExtendedAttributes set, for any element type that implements IComparable.
 * UpdateExtendedAttributeElementTypes takes an attribute and an element-type collection, and its
 * signature names no file.
 */
using System;
using PrireNor.PM.BusinessEntities.Documentation;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    public interface IExtendedAttributePersistenceManager<TElementType> where TElementType : IComparable
    {
        ExtendedAttribute<TElementType> LoadExtendedAttribute(string fileName);
        SerializableExtendedAttributes<TElementType> LoadExtendedAttributes(string fileName);

        void PersistExtendedAttribute(ExtendedAttribute<TElementType> extendedAttribute, string fileName);
        void PersistExtendedAttributes(SerializableExtendedAttributes<TElementType> serExtendedAttributes, string fileName);

        void UpdateExtendedAttributeElementTypes(ExtendedAttribute<TElementType> extendedAttribute, AttributeElementCollection<TElementType> elementTypes);
    }
}
