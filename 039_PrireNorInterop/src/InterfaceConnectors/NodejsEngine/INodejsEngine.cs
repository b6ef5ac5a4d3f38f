using PrireNor.Interop.InterfaceConnectors.Model;
using Prirenor.Metadata.Connectors;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace PrireNor.Interop.InterfaceConnectors.NodejsEngine
{
    /// <summary>
    /// Interface INodejsEngine
    /// </summary>
    public interface INodejsEngine
    {
        /// <summary>
        /// Executes the custom action.
        /// </summary>
        /// <param name="connectorPath"></param>
        /// <param name="actionName"></param>
        /// <param name="globals"></param>
        /// <param name="data"></param>
        /// <param name="authenticationType"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        ConnectorResponse ExecuteCustomAction(string connectorPath, string runtimeVersion, string actionName, 
                                            string globals, string data, string authenticationType, 
                                            CultureInfo culture);

        /// <summary>
        /// Executes the custom authentication.
        /// </summary>
        /// <param name="connectorPath"></param>
        /// <param name="globals"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        ConnectorResponse ExecuteCustomAuthentication(string connectorPath, string runtimeVersion, string globals, CultureInfo culture);

        /// <summary>
        /// Executes the rest action.
        /// </summary>
        /// <param name="runtimeVersion"></param>
        /// <param name="actionName">Name of the action.</param>
        /// <param name="globals">The globals.</param>
        /// <param name="data">The data.</param>
        /// <param name="httpOperation"></param>
        /// <param name="restUrl"></param>
        /// <param name="authenticationType"></param>
        /// <param name="contentType"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        ConnectorResponse ExecuteRestAction(string runtimeVersion, string actionName, 
                                            string globals, string data, string httpOperation, string restUrl, 
                                            string authenticationType, string contentType, 
                                            CultureInfo culture);

        /// <summary>
        /// Executes the authentication.
        /// </summary>
        /// <param name="runtimeVersion"></param>
        /// <param name="globals">The globals.</param>
        /// <param name="authenticationType">The authentication.</param>
        /// <param name="restUrl"></param>
        /// <param name="httpOperation"></param>
        /// <param name="culture"></param>
        /// <returns>
        ///   <c>true</c> if [is authorized] [the specified globals]; otherwise, <c>false</c>.
        /// </returns>
        ConnectorResponse ExecuteAuthentication(string runtimeVersion, string globals, string authenticationType,
                                                string restUrl, string httpOperation, CultureInfo culture);
    }
}
