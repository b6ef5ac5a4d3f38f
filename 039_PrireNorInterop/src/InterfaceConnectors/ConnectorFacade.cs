/*
 * Routes a connector action to the integration manager that matches its action type.
 * ExecuteConnectorAction works out that type in three steps. It loads the action instance, then
 * the action's connector system, then the system's parent connector, and then matches the action's
 * guid among that connector's actions. Action instances and systems are read from the cache
 * manager first and stored there after a metadata load. A connector not found in the cache is
 * built from metadata for this call only. Synchronous actions go to the synchronous manager, while
 * outbound and asynchronous ones share the outbound manager.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Metadata;
using Prirenor.Metadata.Connectors;
using Prirenor.Metadata.Interfaces;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Interop.InterfaceConnectors.Factory;
using PrireNor.Interop.InterfaceConnectors.Model;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Connectors;

namespace PrireNor.Interop.InterfaceConnectors
{
    /// <summary>
    /// Registered as the default implementation with a transient lifetime, so each resolution gets
    /// a new facade, but the cache manager it receives may be shared.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ConnectorFacade : IConnectorsActionsFacade
    {
        /// <summary>
        /// The cache manager and metadata manager are used together throughout: every lookup tries
        /// the cache and falls back to a full metadata load.
        /// </summary>
        readonly IConnectorsManagerFactory _connectorsManagerFactory;
        readonly IConnectorsCacheManager _connectorsCacheManager;
        readonly IMetadataManager _metadataManager;
        readonly IBusinessEnvironmentService _businessEnvironmentService;

        public ConnectorFacade(IConnectorsCacheManager connectorsCacheManager, IConnectorsManagerFactory connectorsManagerFactory,
                               IMetadataManager metadataManager, IBusinessEnvironmentService businessEnvironmentService)
        {
            _connectorsManagerFactory = connectorsManagerFactory;
            _connectorsCacheManager = connectorsCacheManager;
            _metadataManager = metadataManager;
            _businessEnvironmentService = businessEnvironmentService;

        }

        /// <summary>
        /// The action guid alone decides the manager; all other arguments are passed through to it
        /// unchanged.
        /// </summary>
        public void ExecuteConnectorAction(IScopeable scope, Guid connectorActionGuid, string xpathContext, Guid appEntityGuid, string radicationNumber, CultureInfo culture, long idWorkItem)
        {
            var connector = GetConnector(connectorActionGuid);
            IConnectorIntegrationManager connectorManager = null;

            if (connector == ActionType.Synchronous)
            {
                connectorManager = _connectorsManagerFactory.GetInstance(ActionType.Synchronous);
            }
            else if (connector == ActionType.Outbound || connector == ActionType.Asynchronous)
            {
                connectorManager = _connectorsManagerFactory.GetInstance(ActionType.Outbound);
            }

            connectorManager.ExecuteConnectorAction(scope, connectorActionGuid, xpathContext, appEntityGuid, radicationNumber,
                                                    culture, idWorkItem);
        }

        ActionType GetConnector(Guid connectorActionGuid)
        {
            var action = LoadAction(connectorActionGuid);
            var connectorSystem = LoadSystem(action);
            // The connector is keyed by the system's parent id, so a system must belong to a
            // connector for this lookup.
            var connector = _connectorsCacheManager.GetConnectorIfExist(connectorSystem.ConnectorSystemMetadata.ParentId.Value);

            if (connector == null)
            {
                var connectorMetadata = _metadataManager.GetById<Prirenor.Metadata.Connectors.Connector>(connectorSystem.ConnectorSystemMetadata.ParentId.Value, LoadType.FullLoad);
                connector = new Model.Connector { MetadataConnector = connectorMetadata, ShortVersion = GetShortVersion(connectorMetadata.Version) };
            }

            // Matching is by the guid the action instance points to, not by the instance's own
            // guid.
            return FindAction(connector, action).ActionType;
        }

        string GetShortVersion(string version)
        {
            // The version string needs at least one dot, since the second split part is always
            // read.
            var splitVersion = version.Split(new[] { '.' });
            return splitVersion[0] + "." + splitVersion[1];
        }

        Prirenor.Metadata.Connectors.Action FindAction(Model.Connector connector, ActionInstance action)
        {
            return connector.MetadataConnector.Actions.Where(actionInConnector => actionInConnector.Guid.Equals(action.ActionGuid)).FirstOrDefault();
        }

        ActionInstance LoadAction(Guid connectorActionGuid)
        {
            var action = _connectorsCacheManager.GetActionIfExist(connectorActionGuid);

            if (action == null)
            {
                action = _metadataManager.GetById<ActionInstance>(connectorActionGuid, LoadType.FullLoad);
                // Caching under the action guid lets later calls for the same action skip the
                // metadata load.
                _connectorsCacheManager.Add(connectorActionGuid, action);
            }
            return action;
        }

        Model.ConnectorSystem LoadSystem(ActionInstance action)
        {
            var system = _connectorsCacheManager.GetSystemDefinitionIfExist(action.ConnectorSystem);

            if (system == null)
            {
                var systemDefinition = _metadataManager.GetById<Prirenor.Metadata.Connectors.ConnectorSystem>(action.ConnectorSystem, LoadType.FullLoad);
                system = new Model.ConnectorSystem() { ConnectorSystemMetadata = systemDefinition };
                // The environment type's name and each system environment's name are both
                // lowercased, so the match ignores case; null entries are skipped.
                var currentEnvironmentName = _businessEnvironmentService.GetCurrentEnvironment().EnvType.ToString().ToLower();
                var currentSystemEnvironmentGuid = systemDefinition.Environments
                    .Where(environment => environment != null && environment.Environment.ToLower().Equals(currentEnvironmentName))
                    .Select(environment => environment.ConnectorSystemEnvironmentGuid).FirstOrDefault();

                // An empty guid means no environment matched the current one, and
                // CurrentEnvironment is then left unset.
                if (currentSystemEnvironmentGuid != default(Guid))
                {
                    system.CurrentEnvironment = _metadataManager.GetById<ConnectorSystemEnvironment>(currentSystemEnvironmentGuid,
                        LoadType.FullLoad);
                }

                // The system is cached even when no current environment was found, so later calls
                // reuse it without retrying the match.
                _connectorsCacheManager.Add(action.ConnectorSystem, system);
            }

            return system;
        }
    }
}
