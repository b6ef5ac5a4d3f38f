namespace PrireNor.Interop.InterfaceConnectors.Model
{
    using Prirenor.Metadata.Connectors;

    /// <summary>
    /// Represents a metadata connector data.
    /// </summary>
    public class Connector
    {
        /// <summary>
        /// Gets or sets the metadata connector.
        /// </summary>
        /// <value>
        /// The metadata connector.
        /// </value>
        public global::Prirenor.Metadata.Connectors.Connector MetadataConnector { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this connector is deployed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is deployed; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeployed { get; set; }

        /// <summary>
        /// Gets or sets the short version.
        /// </summary>
        /// <value>
        /// The short version.
        /// </value>
        public string ShortVersion { get; set; }

        /// <summary>
        /// Gets or sets the installation path.
        /// </summary>
        /// <value>
        /// The installation path.
        /// </value>
        public string InstallationPath { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Connector" /> class.
        /// </summary>
        public Connector()
        {
            // A new connector is treated as not deployed until it is explicitly marked.
            this.IsDeployed = false;
        }
    }
}
