using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.Documentation
{
    /// <summary>
    /// An element type (or, for custom artifacts, a custom artifact type id) that extended
    /// attributes can be exposed on, with the order of the attributes shown for it.
    /// </summary>
    [XmlType(TypeName = "AttributeElementType")]
    public class AttributeElementTypeItem<TElementType> where TElementType : IComparable
    {
        private ExtendedAttributeOrder<TElementType> _attributesOrder;

        #region Constructors
        public AttributeElementTypeItem()
        {
        }

        public AttributeElementTypeItem(TElementType elementType)
        {
            ElementType = elementType;
        }

        /// <summary>
        /// Item of a custom artifact type: the element type is the one named CustomArtifact.ElementTypeName.
        /// </summary>
        public AttributeElementTypeItem(Guid customArtifactTypeId)
        {
            ElementType = (TElementType)Enum.Parse(typeof(TElementType), Common.CustomArtifactType.ElementTypeName);
            CustomArtifactTypeId = customArtifactTypeId;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Element type.
        /// </summary>
        [XmlAttribute(AttributeName = "ElementType")]
        public TElementType ElementType { get; set; }

        /// <summary>
        /// Custom artifact type id, set only for custom artifacts.
        /// </summary>
        [XmlElement(ElementName = "CustomArtifactTypeId", IsNullable = true)]
        public Guid? CustomArtifactTypeId { get; set; }

        /// <summary>
        /// Order of the extended attributes of this element type (stored apart, in its own file).
        /// </summary>
        [XmlIgnore]
        public ExtendedAttributeOrder<TElementType> AttributesOrder
        {
            get
            {
                if (_attributesOrder == null)
                {
                    _attributesOrder = new ExtendedAttributeOrder<TElementType>(this);
                }
                return _attributesOrder;
            }
            set
            {
                _attributesOrder = value;
            }
        }
        #endregion
    }
}
