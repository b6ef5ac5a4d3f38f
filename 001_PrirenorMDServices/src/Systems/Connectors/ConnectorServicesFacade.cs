/*
 * Gives callers one entry point for three linked metadata kinds: connectors, their configurations
 * and connector instances. Each method checks its argument where needed and then forwards the call
 * to the matching IConnectorServices<T>. These services are injected once through the constructor,
 * and the facade keeps no other state. Configurations are fetched by their parent connector's id
 * and instances by their parent configuration's id, so the three levels form a chain that callers
 * walk from the top down. Add and Update reject null entities before the underlying service is
 * touched, while delete and lookup calls pass ids straight through.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Systems.Connectors;


namespace Prirenor.MD.Services.Systems.Connectors
{
    /// <summary>
    /// Registered as the default IConnectorServicesFacade with singleton lifetime, so every caller
    /// of that instance shares the three service references.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ConnectorServicesFacade : IConnectorServicesFacade
    {
        /// <summary>
        /// There is one generic service per entity kind, and each region below uses only its own
        /// field.
        /// </summary>
        private readonly IConnectorServices<Connector> _connectorServices;
        private readonly IConnectorServices<ConnectorConfiguration> _connectorConfigurationServices;
        private readonly IConnectorServices<ConnectorInstance> _connectorInstanceServices;

        /// <summary>
        /// The container supplies the three services, and the constructor stores them as given.
        /// </summary>
        public ConnectorServicesFacade(
            IConnectorServices<Connector> connectorServices,
            IConnectorServices<ConnectorConfiguration> connectorConfigurationServices,
            IConnectorServices<ConnectorInstance> connectorInstanceServices)
        {
            _connectorServices = connectorServices;
            _connectorConfigurationServices = connectorConfigurationServices;
            _connectorInstanceServices = connectorInstanceServices;
        }

        #region Connector
        public void AddConnector(Connector connector)
        {
            // Null is rejected here so the caller gets an ArgumentNullException that names the
            // parameter, rather than whatever the underlying service would raise.
            if (connector == null)
                throw new ArgumentNullException("connector");

            _connectorServices.Add(connector);
        }

        public void UpdateConnector(Connector connector)
        {
            if (connector == null)
                throw new ArgumentNullException("connector");

            _connectorServices.Update(connector);
        }

        /// <summary>
        /// The id is forwarded without any check, so how Guid.Empty or an unknown id behaves
        /// depends entirely on the underlying service.
        /// </summary>
        public void DeleteConnector(Guid idConnector)
        {
            _connectorServices.Delete(idConnector);
        }

        public bool ExistsConnectorById(Guid id)
        {
            return _connectorServices.ExistsById(id);
        }

        public bool ExistsConnectorByName(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            // ExistsByName is reached through a cast to ICrudServices<Connector>. This works only
            // if the injected service also implements that interface; otherwise the cast throws
            // InvalidCastException at runtime.
            return ((ICrudServices<Connector>)_connectorServices).ExistsByName(name);
        }

        public Connector GetConnector(Guid id)
        {
            return _connectorServices.GetById(id);
        }

        public List<Connector> GetAllConnectors()
        {
            return _connectorServices.GetAll();
        }

        #endregion

        #region ConnectorConfiguration
        public void AddConnectorConfiguration(ConnectorConfiguration connectorConfiguration)
        {
            if (connectorConfiguration == null)
                throw new ArgumentNullException("connectorConfiguration");

            _connectorConfigurationServices.Add(connectorConfiguration);
        }

        public void UpdateConnectorConfiguration(ConnectorConfiguration connectorConfiguration)
        {
            if (connectorConfiguration == null)
                throw new ArgumentNullException("connectorConfiguration");
            _connectorConfigurationServices.Update(connectorConfiguration);
        }

        public void DeleteConnectorConfiguration(Guid idConnectorConfiguration)
        {
            _connectorConfigurationServices.Delete(idConnectorConfiguration);
        }

        public ConnectorConfiguration GetConnectorConfiguration(Guid id)
        {
            return _connectorConfigurationServices.GetById(id);
        }

        /// <summary>
        /// Configurations are looked up by their parent, here the connector id, so the result is
        /// every configuration belonging to that one connector.
        /// </summary>
        public List<ConnectorConfiguration> GetAllConnectorConfigurationsByConnector(Guid idConnector)
        {
            return _connectorConfigurationServices.GetByParentId(idConnector);
        }
        #endregion

        #region ConnectorInstance

        /// <summary>
        /// Returns the first instance whose parent has this id, or null when there is none. If
        /// there are several matches, only index 0 is returned, in whatever order the service lists
        /// them.
        /// </summary>
        public ConnectorInstance GetConnectorInstanceByParentId(Guid id)
        {
            // Guid.Empty is refused up front with ArgumentException.
            // GetAllConnectorInstanceByConnectorConfiguration, by contrast, passes any id through.
            if (id == Guid.Empty) throw new ArgumentException("Argument must be not empty", "id");

            // The id is converted to a nullable Guid for the call; its value is unchanged.
            Guid? idParent = id;
            var collection = _connectorInstanceServices.GetByParentId(idParent);

            if (collection.Count == 0)
            {
                return null;
            }

            return collection[0];

        }
        public void AddConnectorInstance(ConnectorInstance connectorInstance)
        {
            if (connectorInstance == null)
                throw new ArgumentNullException("connectorInstance");

            _connectorInstanceServices.Add(connectorInstance);
        }

        public void UpdateConnectorInstance(ConnectorInstance connectorInstance)
        {
            if (connectorInstance == null)
                throw new ArgumentNullException("connectorInstance");

            _connectorInstanceServices.Update(connectorInstance);
        }

        public void DeleteConnectorInstance(Guid idConnectorInstance)
        {
            _connectorInstanceServices.Delete(idConnectorInstance);
        }

        public ConnectorInstance GetConnectorInstance(Guid id)
        {
            return _connectorInstanceServices.GetById(id);
        }

        public List<ConnectorInstance> GetAllConnectorInstanceByConnectorConfiguration(Guid idConnectorConfiguration)
        {
            // This is the same parent lookup as GetConnectorInstanceByParentId, but it returns
            // every match and does not reject Guid.Empty.
            return _connectorInstanceServices.GetByParentId(idConnectorConfiguration);
        }
        #endregion
    }
}
