namespace PrireNor.Interop.InterfaceConnectors.Model
{
    using Newtonsoft.Json.Linq;
    /// <summary>
    /// Result of one engine call: Response is never null when built by the engine's response
    /// processing, and ErrorMessage is empty rather than null when the reply has no error text.
    /// </summary>
    public class ConnectorResponse
    {
        /// <summary>
        /// Gets or sets the response.
        /// </summary>
        /// <value>
        /// The response.
        /// </value>
        public JObject Response { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ConnectorResponse"/> is success.
        /// </summary>
        /// <value>
        ///   <c>true</c> if success; otherwise, <c>false</c>.
        /// </value>
        public bool Success { get; set; }

        /// <summary>
        /// Gets or sets the connector HTTP status code.
        /// </summary>
        /// <value>
        /// The HTTP status code.
        /// </value>
        public int HttpStatusCode { get; set; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage { get; set; }
    }
}
