namespace Prirenor.MD.PersistenceServices.Catalog.FileCatalog
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Catalog parent child
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "catalogParentChild")]
    public class CatalogParentChild
    {
        /// <summary>
        /// Gets or sets the object id.
        /// </summary>
        /// <value>
        /// The object id.
        /// </value>
        [XmlAttribute("objectId")]
        public string ObjectId { get; set; }

        /// <summary>
        /// Gets or sets the type of the object.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        [XmlAttribute("objectType")]
        public string ObjectType { get; set; }

        /// <summary>
        /// Gets or sets the parent id.
        /// </summary>
        /// <value>
        /// The parent id.
        /// </value>
        [XmlAttribute("parentId")]
        public string ParentId { get; set; }

        /// <summary>
        /// Gets or sets the type of the parent.
        /// </summary>
        /// <value>
        /// The type of the parent.
        /// </value>
        [XmlAttribute("parentType")]
        public string ParentType { get; set; }
    }
}
