using System.Xml.Serialization;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.DocumentTemplates
{
    /// <summary>
    /// Class to store from fields in mapping definition
    /// </summary>
    public class MappingFieldFrom
    {
        /// <summary>
        /// Gets or sets the new BindingElement instead of the XPath.
        /// </summary>
        /// <value>The binding element.</value>
        public XpathElement Xpath { get; set; }

        /// <summary>
        /// Gets or sets the type of the mapping.
        /// </summary>
        public MappingTypes MappingType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingFieldFrom"/> class.
        /// </summary>
        public MappingFieldFrom()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingFieldFrom"/> class.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <param name="mappingType">Type of the mapping.</param>
        public MappingFieldFrom(XpathElement xpath, MappingTypes mappingType)
        {
            this.Xpath = xpath;
            this.MappingType = mappingType;
        }
    }
}
