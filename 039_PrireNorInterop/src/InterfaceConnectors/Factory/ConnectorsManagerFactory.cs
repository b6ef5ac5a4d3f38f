/*
 * Resolves the connector integration manager for an action type by mapping each ActionType to a
 * concrete manager binding and letting the generic factory base create instances. It is registered
 * as the singleton default implementation, and its interface methods only delegate to that base.
 */
namespace PrireNor.Interop.InterfaceConnectors.Factory
{
    using Prirenor.Injection.Attributes;
    using Prirenor.Injection.Factories;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using Prirenor.Injection;
    using static Prirenor.Injection.Factories.Bind;
    using Prirenor.Metadata.Connectors;
    using PrireNor.Defs.AppDomains.Interfaces;
    using PrireNor.Interop.InterfaceConnectors.Excel;
    using PrireNor.Interop.InterfaceConnectors.Model;

    /// <summary>
    /// Connectors manager factory, to get connector integration manager by action type.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ConnectorsManagerFactory : FactoryBase<ActionType, IConnectorIntegrationManager>, IConnectorsManagerFactory
    {
        /// <summary>
        /// The injector is handed to the base factory unchanged; this class keeps no state of its
        /// own.
        /// </summary>
        public ConnectorsManagerFactory(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// Initiates the registered types.
        /// </summary>
        protected override Dictionary<ActionType, TypeBinding<IConnectorIntegrationManager>> Types
        {
            get
            {
                // A new dictionary is built on every read of this property. CustomAction and
                // RestAction both map to ConnectorManagerWebApp, so those two keys resolve to the
                // same manager type, while ExcelAction maps to ExcelConnectorManager.
                return new Dictionary<ActionType, TypeBinding<IConnectorIntegrationManager>>
                {
                    {ActionType.CustomAction, Bind.To<ConnectorManagerWebApp>()},
                    {ActionType.RestAction, Bind.To<ConnectorManagerWebApp>()},
                    {ActionType.ExcelAction, Bind.To<ExcelConnectorManager>()}
                };
            }
        }

        /// <summary>
        /// Each explicit IFactory member forwards to the matching FactoryBase method, so lookups
        /// follow the map above.
        /// </summary>
        IConnectorIntegrationManager IFactory<ActionType, IConnectorIntegrationManager>.GetInstance(ActionType key)
        {
            return base.GetInstance(key);
        }

        bool IFactory<ActionType, IConnectorIntegrationManager>.TryGetInstance(ActionType key, out IConnectorIntegrationManager instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<ActionType, IConnectorIntegrationManager> IFactory<ActionType, IConnectorIntegrationManager>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        /// <summary>
        /// The assisted fields are passed through to the base overload unchanged.
        /// </summary>
        IConnectorIntegrationManager IFactory<ActionType, IConnectorIntegrationManager>.GetInstance(ActionType key, params Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }
    }
}
