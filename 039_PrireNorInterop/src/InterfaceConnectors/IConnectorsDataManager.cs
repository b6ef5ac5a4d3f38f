using PrireNor.PAL;
using PrireNor.Interop.InterfaceConnectors.Model;
using Newtonsoft.Json.Linq;
using System;

namespace PrireNor.Interop.InterfaceConnectors
{
    /// <summary>
    /// Interface IConnectorsDataManager
    /// </summary>
    public interface IConnectorsDataManager
    {
        /// <summary>
        /// Gets the json globals.
        /// </summary>
        /// <param name="systemDefinition">The system definition.</param>
        /// <returns></returns>
        JObject GetJsonGlobals(ConnectorSystem systemDefinition, string projectName);

        /// <summary>
        /// Gets the json data from prirenor.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="mappingGuid">The mapping unify id.</param>
        /// <param name="xpathContext">The xpath context.</param>
        /// <param name="appEntityGuid">The application entity unify id.</param>
        /// <param name="radicationNumber">The radication number.</param>
        /// <param name="connectorName"></param>
        /// <param name="actionName"></param>
        /// <returns></returns>
        JObject GetJsonDataFromPrirenor(IScopeable scope, Guid mappingGuid, string xpathContext, Guid appEntityGuid,
            string radicationNumber, string connectorName, string actionName);

        /// <summary>
        /// Sets the json data to prirenor.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="mappingGuid">The mapping unify id.</param>
        /// <param name="xpathContext">The xpath context.</param>
        /// <param name="appEntityGuid">The application entity unify id.</param>
        /// <param name="connectorName"></param>
        /// <param name="actionName"></param>
        /// <param name="radicationNumber">The radication number.</param>
        /// <param name="jsonData"></param>
        void SetJsonDataToPrirenor(IScopeable scope, Guid mappingGuid, string xpathContext, Guid appEntityGuid,
            string radicationNumber, JObject jsonData, string connectorName, string actionName);
    }
}
