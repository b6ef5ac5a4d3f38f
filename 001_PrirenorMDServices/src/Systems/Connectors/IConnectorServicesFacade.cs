#region Using

using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Systems.Connectors;

#endregion

namespace Prirenor.MD.Services.Systems.Connectors
{
    /// <summary>
    /// Represent the class that has the methods to manage DB transactions like
    /// the Add Delete Update and Read queries
    /// </summary>
    public interface IConnectorServicesFacade
    {
        /// <summary>
        /// Adds a new connector to the DB
        /// </summary>
        /// <param name="connector">The connector to add to the DB</param>
        void AddConnector(Connector connector);

        /// <summary>
        /// Updates the connector in the DB
        /// </summary>
        /// <param name="connector">The connector to update</param>
        void UpdateConnector(Connector connector);

        /// <summary>
        /// Deletes the connector from the DB
        /// </summary>
        /// <param name="idConnector">The Guid of the connector to delete</param>
        void DeleteConnector(Guid idConnector);

        /// <summary>
        /// Get the connector from the DB
        /// </summary>
        /// <param name="id">The id of the connector to get</param>
        /// <returns>The connector instance</returns>
        Connector GetConnector(Guid id);

        /// <summary>
        /// Get all the connectors defined in the DB
        /// </summary>
        /// <returns>A list of connectors</returns>
        List<Connector> GetAllConnectors();

        /// <summary>
        /// Returns a boolean stating if a connector exists with a specified id.
        /// </summary>
        /// <param name="id">The id of the connector to search for</param>
        /// <returns>True or false if the connector exists</returns>
        bool ExistsConnectorById(Guid id);

        /// <summary>
        /// Returns a boolean stating if a connector exists with a specified name.
        /// </summary>
        /// <param name="name">The name of the connector to search for</param>
        /// <returns>True or false if the connector exists</returns>
        bool ExistsConnectorByName(string name);

        /// <summary>
        /// Adds a new connector configuration to the database
        /// </summary>
        /// <param name="connectorConfiguration">The connector configuration to add</param>
        void AddConnectorConfiguration(ConnectorConfiguration connectorConfiguration);

        /// <summary>
        /// Updates a connector configuration in the database
        /// </summary>
        /// <param name="connectorConfiguration">The connector configuration to update</param>
        void UpdateConnectorConfiguration(ConnectorConfiguration connectorConfiguration);

        /// <summary>
        /// Deletes a connector configuration from the db
        /// </summary>
        /// <param name="idConnectorConfiguration">The connector configuration guid to delete</param>
        void DeleteConnectorConfiguration(Guid idConnectorConfiguration);

        /// <summary>
        /// Gets a connector configuration from the id
        /// </summary>
        /// <param name="id">The guid of the connector configuration to get</param>
        /// <returns>The connector configuration if no exception is thrown</returns>
        ConnectorConfiguration GetConnectorConfiguration(Guid id);

        /// <summary>
        /// Gets all the connector configurations that belong to a connector
        /// </summary>
        /// <param name="idConnector">The guid of the connector to search for</param>
        /// <returns>A list of configurations</returns>
        List<ConnectorConfiguration> GetAllConnectorConfigurationsByConnector(Guid idConnector);

        /// <summary>
        /// Gets the connector instance for a specific parent
        /// </summary>
        /// <param name="parentId">The parent to search for</param>
        /// <returns>The found connector instance</returns>
        ConnectorInstance GetConnectorInstanceByParentId(Guid parentId);

        /// <summary>
        /// Adds a new connector instance
        /// </summary>
        /// <param name="connectorInstance">The instance to add</param>
        void AddConnectorInstance(ConnectorInstance connectorInstance);

        /// <summary>
        /// Updates a connector instance
        /// </summary>
        /// <param name="connectorInstance">The instance to edit</param>
        void UpdateConnectorInstance(ConnectorInstance connectorInstance);

        /// <summary>
        /// Deletes a connector instance
        /// </summary>
        /// <param name="idConnectorInstance">The guid of the instance to delete</param>
        void DeleteConnectorInstance(Guid idConnectorInstance);

        /// <summary>
        /// Gets a connector instance
        /// </summary>
        /// <param name="id">Gets the connector instance with a specific id</param>
        /// <returns>The found instance</returns>
        ConnectorInstance GetConnectorInstance(Guid id);

        /// <summary>
        /// Gets all the connector instances for a connector configuration
        /// </summary>
        /// <param name="idConnectorConfiguration">The id of the connector configuration to search for</param>
        /// <returns>A list of instances</returns>
        List<ConnectorInstance> GetAllConnectorInstanceByConnectorConfiguration(Guid idConnectorConfiguration);
    }
}
