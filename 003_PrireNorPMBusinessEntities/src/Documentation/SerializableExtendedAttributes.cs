using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.Documentation
{
    /// <summary>
    /// Wrapper used to write extended attributes and their order to XML under fixed element names.
    /// Both lists are plain auto properties with no default, so either may be null after
    /// construction or when the element is missing on load.
    /// </summary>
    [Serializable]
    [XmlRootAttribute("SerializableExtendedAttributes")]
    public class SerializableExtendedAttributes<TElement> where TElement : IComparable
    {
        /// <summary>
        /// Gets or sets the serializable extended attribute collection.
        /// </summary>
        /// <value>
        /// The serializable extended attribute collection.
        /// </value>
        [XmlArray(ElementName = "ExtendedAttributeCollection"), XmlArrayItem(ElementName = "ExtendedAttribute")]
        public ExtendedAttributeCollection<TElement> SerializableExtendedAttributeCollection
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the serializable extended attribute order.
        /// </summary>
        /// <value>
        /// The serializable extended attribute order.
        /// </value>
        [XmlArray(ElementName="ExtendedAttributeOrderList"), XmlArrayItem(ElementName = "ExtendedAttributeOrder")]
        public List<ExtendedAttributeOrder<TElement>> SerializableExtendedAttributeOrder
        {
            get;
            set;
        }
    }
}
