/*
 * Holds the extended attribute values of one element for XML storage and for cloning. The base
 * class does the cloning, guided by the Cloneable attribute on Values.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.Documentation
{
    /// <summary>
    /// The extended attribute values of one element.
    /// </summary>
    [XmlType(TypeName = "ElementAttributeValues")]
    [DebuggerDisplay("ElementAttributeValues, ElementId = {ElementId}")]
    public class ElementAttributeValues : CloneableObject<ElementAttributeValues>
    {
        private ExtendedAttributeValueCollection _values;

        public ElementAttributeValues()
        {
        }

        public ElementAttributeValues(Guid elementId)
        {
            ElementId = elementId;
        }

        /// <summary>
        /// Id of the element the values belong to.
        /// </summary>
        [XmlAttribute(AttributeName = "ElementId")]
        public Guid ElementId { get; set; }

        /// <summary>
        /// Values of the element's extended attributes.
        /// </summary>
        [Cloneable(CloneType = CloneType.CollectionCloneItems)]
        [XmlArray(ElementName = "Values")]
        [XmlArrayItem(ElementName = "ExtendedAttributeValue", Type = typeof(ExtendedAttributeValue))]
        [XmlArrayItem(ElementName = "AttachmentAttributeValue", Type = typeof(AttachmentAttributeValue))]
        public ExtendedAttributeValueCollection Values
        {
            // On read, each child of Values becomes an ExtendedAttributeValue or an
            // AttachmentAttributeValue according to its element name; on write, the item's runtime
            // type chooses the name.
            get
            {
                // Created lazily, so callers and the serializer always get a collection, even
                // after null was assigned.
                if (_values == null)
                {
                    _values = new ExtendedAttributeValueCollection();
                }
                return _values;
            }
            set
            {
                _values = value;
            }
        }
    }
}
