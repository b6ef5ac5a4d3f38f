using PrireNor.Interop.InterfaceConnectors.Model;
using Prirenor.Metadata.Connectors;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace PrireNor.Interop.InterfaceConnectors
{
    /// <summary>
    /// Interface IConnectorEngine
    /// </summary>
    public interface IConnectorEngine
    {
        /// <summary>
        /// Executes the custom authentication.
        /// </summary>
        /// <param name="connectorPath">The connector path.</param>
        /// <param name="globals">The globals.</param>
        /// <param name="culture"></param>
        /// <returns>ConnectorResponse with success or an error and if success JObject authentication</returns>
        ConnectorResponse ExecuteCustomAuthentication(string connectorPath, string runtimeVersion, JObject globals, CultureInfo culture);

        /// <summary>
        /// Executes the authentication with predefined template.
        /// </summary>
        /// <param name="globals">The globals.</param>
        /// <param name="authenticationType">The authentication.</param>
        /// <param name="culture"></param>
        /// <returns>ConnectorResponse with success or an error and if success JObject authentication</returns>
        ConnectorResponse ExecuteAuthentication(string runtimeVersion, JObject globals, AuthenticationType authenticationType,
            string restUrl, HttpOperation httpOperation, CultureInfo culture);
    }
}
