using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.Documentation
{
    /// <summary>
    /// Class to manage the extended attributes order.
    /// </summary>
    [XmlType(TypeName="ExtendedAttributeOrder")]
    public class ExtendedAttributeOrder<TElementType> where TElementType : IComparable
    {
        #region Members
        /// <summary>
        /// This stays null until first read, and then it holds a snapshot of the collection's ids.
        /// </summary>
        private  List<Guid> _extendedAttributeIds;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public ExtendedAttributeOrder()
        {
            // The collection is created here because its setter is private and it is marked
            // XmlIgnore, so only the ids are stored in XML.
            ExtendedAttributes = new ExtendedAttributeCollection<TElementType>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="elementType">Element type</param>
        public ExtendedAttributeOrder(AttributeElementTypeItem<TElementType> elementType)
        {
            ElementType = elementType;
            ExtendedAttributes = new ExtendedAttributeCollection<TElementType>();
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the exetended attribute identifiers.
        /// </summary>
        [XmlArray(ElementName = "ExtendedAttributes"), XmlArrayItem(ElementName="Id")]
        public List<Guid> ExtendedAttributeIds { 
            get
            {
                // The ids are built once from ExtendedAttributes; later changes to that collection
                // are not reflected until this field is set again.
                if (this._extendedAttributeIds == null)
                {
                    this._extendedAttributeIds = new List<Guid>();
                    for (int index = 0; index < ExtendedAttributes.Count; index++)
                    {
                        // The cast assumes the collection is a List of ExtendedAttribute; if it is
                        // not, an InvalidCastException is thrown here.
                        this._extendedAttributeIds.Add(((List<ExtendedAttribute<TElementType>>)ExtendedAttributes)[index].Id);
                    }
                }
                return this._extendedAttributeIds;
            }
            // Deserialization can fill this list directly, and it then does not rebuild
            // ExtendedAttributes.
            set { this._extendedAttributeIds = value; }
        }

        /// <summary>
        /// Gets or sets the extended attribute collection.
        /// </summary>
        [XmlIgnore]
        public ExtendedAttributeCollection<TElementType> ExtendedAttributes { 
            // The private setter means only constructors assign it, so it is never null after
            // construction.
            get; private set; }

        /// <summary>
        /// Gets the element type a collection with the extended attributes
        /// should be assigned.
        /// </summary>
        [XmlElement(ElementName="ElementType")]
        public AttributeElementTypeItem<TElementType> ElementType { get; set; }

        /// <summary>
        /// Gets or sets the an account with the author of the last modification.
        /// </summary>
        [XmlAttribute(AttributeName="ModifiedBy")]
        public string ModifiedBy { get; set; }

        #endregion
    }
}
