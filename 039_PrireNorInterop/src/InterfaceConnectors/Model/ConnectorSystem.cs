namespace PrireNor.Interop.InterfaceConnectors.Model
{
    using Prirenor.Metadata.Connectors;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Represents a system for connector
    /// </summary>
    public class ConnectorSystem
    {
        /// <summary>
        /// Gets or sets the connector system metadata.
        /// </summary>
        /// <value>
        /// The connector system metadata.
        /// </value>
        public global::Prirenor.Metadata.Connectors.ConnectorSystem ConnectorSystemMetadata { get; set; }

        /// <summary>
        /// Gets or sets the current environment.
        /// </summary>
        /// <value>
        /// The current environment.
        /// </value>
        public ConnectorSystemEnvironment CurrentEnvironment { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [authentication requested].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [authentication requested]; otherwise, <c>false</c>.
        /// </value>
        public bool AuthenticationRequested { get; set; }

        /// <summary>
        /// Gets or sets the globals data.
        /// </summary>
        /// <value>
        /// The globals data.
        /// </value>
        public JObject GlobalsData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectorSystem" /> class.
        /// </summary>
        public ConnectorSystem()
        {
            // Authentication is not requested until a caller sets the flag.
            this.AuthenticationRequested = false;
        }
    }
}
