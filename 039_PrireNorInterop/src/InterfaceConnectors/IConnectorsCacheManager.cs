using PrireNor.Interop.InterfaceConnectors.Model;
using Connector = PrireNor.Interop.InterfaceConnectors.Model.Connector;
using ConnectorSystem = PrireNor.Interop.InterfaceConnectors.Model.ConnectorSystem;
using Prirenor.Metadata.Connectors;
using System;
using System.Threading.Tasks;

namespace PrireNor.Interop.InterfaceConnectors
{
    /// <summary>
    /// Interface IConnectorsCacheManager
    /// </summary>
    public interface IConnectorsCacheManager
    {
        /// <summary>
        /// Gets the action if exist.
        /// </summary>
        /// <param name="actionGuid">The idUnify</param>
        /// <returns></returns>
        ActionInstance GetActionIfExist(Guid actionGuid);

        /// <summary>
        /// Adds the specified action.
        /// </summary>
        /// <param name="actionGuid">The idUnify</param>
        /// <param name="action">The action.</param>
        void Add(Guid actionGuid, ActionInstance action);

        /// <summary>
        /// Gets the system definition if exist.
        /// </summary>
        /// <param name="systemDefinitionGuid">The system definition unify id.</param>
        /// <returns></returns>
        ConnectorSystem GetSystemDefinitionIfExist(Guid systemDefinitionGuid);

        /// <summary>
        /// Adds the specified system definition.
        /// </summary>
        /// <param name="systemDefinitionGuid">The system definition unify id.</param>
        /// <param name="connectorSystem">The system definition.</param>
        void Add(Guid systemDefinitionGuid, ConnectorSystem connectorSystem);

        /// <summary>
        /// Gets the connector if exist.
        /// </summary>
        /// <param name="connectorGuid">The connector unify id.</param>
        /// <returns></returns>
        Connector GetConnectorIfExist(Guid connectorGuid);

        /// <summary>
        /// Adds the specified connector.
        /// </summary>
        /// <param name="connectorGuid">The connector unify id.</param>
        /// <param name="connector">The connector.</param>
        void Add(Guid connectorGuid, Connector connector);

        /// <summary>
        /// Removes the connector from cache.
        /// </summary>
        /// <param name="connectorGuid">The connector global unique idenfier.</param>
        void RemoveConnector(Guid connectorGuid);

        /// <summary>
        /// Gets the edge js function.
        /// </summary>
        /// <returns></returns>
        Func<object, Task<object>> GetEdgeJsFunction();

        /// <summary>
        /// Adds the edge js to the cache.
        /// </summary>
        /// <param name="edgeFuncion">The edge function.</param>
        void AddEdgeJs(Func<object, Task<object>> edgeFuncion);
    }
}
