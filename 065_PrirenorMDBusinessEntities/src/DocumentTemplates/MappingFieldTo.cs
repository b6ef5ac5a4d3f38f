namespace Prirenor.MD.BusinessEntities.DocumentTemplates
{
    /// <summary>
    /// Class to store to fields in mapping definition 
    /// </summary>
    public class MappingFieldTo
    {
        /// <summary>
        /// Gets or sets the XPath.
        /// </summary>
        /// <value>The XPath.</value>
        public string Xpath { get; set; }

        /// <summary>
        /// Gets or sets the type of the mapping.
        /// </summary>
        public MappingTypes MappingType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingFieldTo"/> class.
        /// </summary>
        public MappingFieldTo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingFieldTo"/> class.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <param name="mappingType">Type of the mapping.</param>
        public MappingFieldTo(string xpath, MappingTypes mappingType)
        {
            this.Xpath = xpath;
            this.MappingType = mappingType;
        }
    }
}
