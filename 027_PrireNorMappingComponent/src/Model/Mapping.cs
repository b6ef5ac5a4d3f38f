namespace PrireNor.MappingComponent.Model
{
    using System.Collections.Generic;
    using PrireNor.Web.Interfaces.MappingComponent.Model;

    /// <summary>
    /// Store the data of a mapping.
    /// </summary>
    public class Mapping
    {
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the sources.
        /// </summary>
        /// <value>
        /// The sources.
        /// </value>
        public List<DataSource> Sources { get; set; }

        /// <summary>
        /// Gets or sets the first source.
        /// </summary>
        /// <value>
        /// The first source.
        /// </value>
        public DataSource FirstSource { get; set; }

        /// <summary>
        /// Gets or sets the last source.
        /// </summary>
        /// <value>
        /// The last source.
        /// </value>
        public DataSource LastSource { get; set; }

        /// <summary>
        /// Gets or sets the mapping version.
        /// </summary>
        public MappingVersion Version { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Mapping"/> class.
        /// </summary>
        public Mapping()
        {
            this.Sources = new List<DataSource>();
            // New mappings default to the Mapping_4_3 version, the same as DataSource.
            this.Version = MappingVersion.Version03;
        }
    }
}
