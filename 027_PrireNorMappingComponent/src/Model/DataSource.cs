namespace PrireNor.MappingComponent.Model
{
    using System.Collections.Generic;
    using PrireNor.Web.Interfaces.MappingComponent.Model;

    /// <summary>
    /// Entity that store the data of a data source.
    /// </summary>
    public class DataSource
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public DataSourceTypes Type { get; set; }

        /// <summary>
        /// Gets or sets the sections.
        /// </summary>
        /// <value>
        /// The sections.
        /// </value>
        public List<DataSourceElementSection> Sections { get; set; }

        /// <summary>
        /// Gets or sets the elements.
        /// </summary>
        /// <value>
        /// The elements.
        /// </value>
        public List<DataSourceElement> Elements { get; set; }

        /// <summary>
        /// Gets or sets the mapping version.
        /// </summary>
        public MappingVersion MappingVersion { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSource"/> class.
        /// </summary>
        public DataSource()
        {
            // Lists start empty so callers can add to them without checking for null.
            this.Sections = new List<DataSourceElementSection>();
            this.Elements = new List<DataSourceElement>();
            // New sources default to the Mapping_4_3 version, the same as Mapping.
            this.MappingVersion = MappingVersion.Version03;
        }

        /// <summary>
        /// Returns the element whose literal value equals fieldName, or null if none does.
        /// </summary>
        internal DataSourceElement GetElementByLiteral(string fieldName)
        {
            foreach (DataSourceElement child in this.Elements)
            {
                var literal = child.Field as DataSourceElementFieldLiteralXpath;
                if (literal != null && literal.Value.Equals(fieldName))
                {
                    return child;
                }
            }

            return null;
        }
    }
}
