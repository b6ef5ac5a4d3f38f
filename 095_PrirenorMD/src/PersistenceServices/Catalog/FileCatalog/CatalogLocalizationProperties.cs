namespace Prirenor.MD.PersistenceServices.Catalog.FileCatalog
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Catalog localization properties
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "catalogLocalizationProperty")]
    public class CatalogLocalizationProperty
    {
        /// <summary>
        /// Gets or sets the uri.
        /// </summary>
        /// <value>
        /// The uri.
        /// </value>
        [XmlAttribute("uri")]
        public string Uri { get; set; }

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        [XmlAttribute("content")]
        public string Content { get; set; }
    }

    /// <summary>
    /// Catalog localization properties
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "catalogLocalization")]
    public class CatalogLocalizationProperties
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogLocalizationProperties"/> class.
        /// </summary>
        public CatalogLocalizationProperties()
        {   
            // The list may be set to null by the XmlSerializer, so each member initializes it
            // again before use.
            InitializeLocalization();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogLocalizationProperties"/> class.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        public CatalogLocalizationProperties(string objectId)
        {
            ObjectId = objectId;
            InitializeLocalization();
        }

        /// <summary>
        /// Gets or sets the localization properties.
        /// </summary>
        /// <value>
        /// The localization properties.
        /// </value>
        [XmlElement(ElementName = "catalogLocalizationProperties")]
        public List<CatalogLocalizationProperty> LocalizationProperties { get; set; }

        /// <summary>
        /// Gets or sets the object id.
        /// </summary>
        /// <value>
        /// The object id.
        /// </value>
        [XmlAttribute(AttributeName = "objectId")]
        public string ObjectId { get; set; }

        /// <summary>
        /// Adds the specified localization property.
        /// </summary>
        /// <param name="localizationProperty">The localization property.</param>
        public void Add(CatalogLocalizationProperty localizationProperty)
        {
            InitializeLocalization();

            // The first property for a uri is kept. A later Add with the same uri is ignored
            // without an error and does not update the content.
            if (FindByUri(localizationProperty.Uri) == null)
            {
                LocalizationProperties.Add(localizationProperty);
            }
        }

        /// <summary>
        /// Existses the by uri.
        /// </summary>
        /// <param name="uri">The uri.</param>
        /// <returns>
        /// boolean value
        /// </returns>
        public bool ExistByUri(string uri)
        {
            return FindByUri(uri) != null;
        }

        /// <summary>
        /// Finds the by uri.
        /// </summary>
        /// <param name="uri">The uri.</param>
        /// <returns>reference</returns>
        public CatalogLocalizationProperty FindByUri(string uri)
        {
            InitializeLocalization();

            // The uri is matched ordinally, with case counting.
            return LocalizationProperties.Find(rf => string.Compare(rf.Uri, uri) == 0);
        }

        /// <summary>
        /// Removes the specified uri.
        /// </summary>
        /// <param name="uri">The uri.</param>
        public void Remove(string uri)
        {
            CatalogLocalizationProperty localizationPropertyToDelete = FindByUri(uri);
            if (localizationPropertyToDelete != null)
            {
                LocalizationProperties.Remove(localizationPropertyToDelete);
            }
        }

        /// <summary>
        /// Initializes the localization properties.
        /// </summary>
        private void InitializeLocalization()
        {
            if (LocalizationProperties == null)
            {
                LocalizationProperties = new List<CatalogLocalizationProperty>();
            }
        }
    }
}
