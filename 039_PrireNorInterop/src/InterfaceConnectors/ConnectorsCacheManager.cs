/*
 * Keeps connector actions, connector system definitions, connectors and one shared Edge.js
 * function in the process-wide global cache. Each getter looks up an entry by a fixed prefix plus
 * a key and returns null when nothing is stored. Each Add writes under the same prefix and key.
 * The class holds no state of its own, so every transient instance sees the same entries.
 */
using System;
using Newtonsoft.Json.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Connectors;
using PrireNor.Cache;
using PrireNor.Interop.InterfaceConnectors.Model;
using Connector = PrireNor.Interop.InterfaceConnectors.Model.Connector;
using ConnectorSystem = PrireNor.Interop.InterfaceConnectors.Model.ConnectorSystem;

using System.Threading.Tasks;

#pragma warning disable 1591
namespace PrireNor.Interop.InterfaceConnectors
{
    /// <summary>
    /// Registered as the transient default implementation; creating many instances is harmless
    /// because all data lives in CCacheManager.GlobalCache.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ConnectorsCacheManager : IConnectorsCacheManager
    {
        /// <summary>
        /// The prefixes keep the kinds of entries apart, so an action and a connector with equal
        /// GUIDs never overwrite each other.
        /// </summary>
        private const string ConnectorsActionCachePrefix = "CONACTINS";
        private const string EnironmentCachePrefix = "CONSYSENV";
        private const string ConnectorsCachePrefix = "CONNECTOR";

        #region ACTION CACHE
        public ActionInstance GetActionIfExist(Guid actionGuid)
        {
            // GetItem and Remove are reached through a cast to CCacheManagerBase, so the global
            // cache must be that type or the cast throws InvalidCastException.
            var result = ((CCacheManagerBase)CCacheManager.GlobalCache).GetItem(ConnectorsActionCachePrefix, actionGuid.ToString());
            if (result == null)
            {
                return null;
            }
            // The 'as' cast also yields null when the key holds a value of another type, so
            // callers cannot tell a miss from a type mismatch.
            return result.Value as ActionInstance;
        }
        public void Add(Guid actionGuid, ActionInstance action)
        {
            CCacheManager.GlobalCache.Add(ConnectorsActionCachePrefix, actionGuid.ToString(), action);
        }
        #endregion

        #region SYSTEM ENV CACHE
        public ConnectorSystem GetSystemDefinitionIfExist(Guid systemDefinitionGuid)
        {
            var result = ((CCacheManagerBase)CCacheManager.GlobalCache).GetItem(EnironmentCachePrefix, systemDefinitionGuid.ToString());
            if (result == null)
            {
                return null;
            }
            return result.Value as ConnectorSystem;
        }

        public void Add(Guid systemDefinitionGuid, ConnectorSystem connectorSystem)
        {
            CCacheManager.GlobalCache.Add(EnironmentCachePrefix, systemDefinitionGuid.ToString(), connectorSystem);
        }
        #endregion

        #region CONNECTOR CACHE
        public Connector GetConnectorIfExist(Guid connectorGuid)
        {
            var result = ((CCacheManagerBase)CCacheManager.GlobalCache).GetItem(ConnectorsCachePrefix, connectorGuid.ToString());
            if (result == null)
            {
                return null;
            }
            return result.Value as Connector;
        }

        public void Add(Guid connectorGuid, Connector connector)
        {
            CCacheManager.GlobalCache.Add(ConnectorsCachePrefix, connectorGuid.ToString(), connector);
        }

        public void RemoveConnector(Guid connectorGuid)
        {
            ((CCacheManagerBase)CCacheManager.GlobalCache).Remove(ConnectorsCachePrefix, connectorGuid.ToString());
        }
        #endregion

        #region EDGEJS CACHE
        /// <summary>
        /// Stored under the connector prefix. A Guid string is always hex digits and hyphens, so
        /// this key cannot collide with a connector entry.
        /// </summary>
        private const string EdgejsCacheKey = "CON_EDGEJS";

        public Func<object, Task<object>> GetEdgeJsFunction()
        {
            var result = ((CCacheManagerBase)CCacheManager.GlobalCache).GetItem(ConnectorsCachePrefix, EdgejsCacheKey);
            if (result == null)
            {
                return null;
            }
            return result.Value as Func<object, Task<object>>;
        }

        public void AddEdgeJs(Func<object, Task<object>> edgeFuncion)
        {
            CCacheManager.GlobalCache.Add(ConnectorsCachePrefix, EdgejsCacheKey, edgeFuncion);
        }
        #endregion
    }
}
#pragma warning restore 1591
