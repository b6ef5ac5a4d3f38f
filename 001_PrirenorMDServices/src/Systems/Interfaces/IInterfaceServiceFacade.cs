using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Common;
using Prirenor.MD.BusinessEntities.Systems.Interfaces;

namespace Prirenor.MD.Services.Systems.Interfaces
{
    /// <summary>
    /// Contract for system interfaces and, grouped by region, their instances, environments,
    /// resources and mappings.
    /// </summary>
    public interface IInterfaceServiceFacade
    {
        #region Interface
        /// <summary>
        /// Adds an interface
        /// </summary>
        /// <param name="interfaceToAdd">The interface to add</param>
        void AddInterface(Interface interfaceToAdd);

        /// <summary>
        /// Verifies if the interface exists
        /// </summary>
        /// <param name="idInterface">The identifier of the interface</param>
        /// <returns></returns>
        bool ExistsInterface(Guid idInterface);

        /// <summary>
        /// Updates an interface
        /// </summary>
        /// <param name="interfaceToUpadate">The interface to update</param>
        void UpdateInterface(Interface interfaceToUpadate);

        /// <summary>
        /// Deletes an interface
        /// </summary>
        /// <param name="idInterface">The identifier of the interface</param>
        void DeleteInterface(Guid idInterface);

        /// <summary>
        /// Gets the interface for the specified identifier
        /// </summary>
        /// <param name="id">The identifier of the interface to retrieve</param>
        /// <returns>The interface with the specified identifier</returns>
        Interface GetInterface(Guid id);

        /// <summary>
        /// Gets the interfaces related the specified systemIdentifier.
        /// </summary>
        /// <param name="idSystem">The identifier of the system</param>
        /// <returns>The list of Interfaces with the specified system identifier</returns>
        List<Interface> GetBySystem(int idSystem);
        
        /// <summary>
        /// Returns all the interfaces saved in the database
        /// </summary>
        /// <returns></returns>
        List<Interface> GetAllInterfaces();
        #endregion

        #region Interface Instance
        /// <summary>
        /// Verifies if an instance exists
        /// </summary>
        /// <param name="idInterfaceInstance">The id of the identifier</param>
        /// <returns>The instance</returns>
        bool ExistsInterfaceInstance(Guid idInterfaceInstance);
        /// <summary>
        /// Adds an instance
        /// </summary>
        /// <param name="instanceToAdd">The instance to add</param>
        void AddInterfaceInstance(InterfaceInstance instanceToAdd);

        /// <summary>
        /// Updates an instance
        /// </summary>
        /// <param name="instanceToUpadate">The instance to update</param>
        void UpdateInterfaceInstance(InterfaceInstance instanceToUpadate);

        /// <summary>
        /// Deletes an instance
        /// </summary>
        /// <param name="id">The id of the instance to delete</param>
        void DeleteInterfaceInstance(Guid id);

        /// <summary>
        /// Deletes an instance
        /// </summary>
        /// <param name="id">The id of the parent</param>
        void DeleteInterfaceInstanceByParentId(Guid id);

        /// <summary>
        /// Retrieves an instance
        /// </summary>
        /// <param name="id">The id of the instance</param>
        /// <returns>The instance</returns>
        InterfaceInstance GetInterfaceInstance(Guid id);

        /// <summary>
        /// Retrieves an instance
        /// </summary>
        /// <param name="id">The id of the parent</param>
        /// <returns>The instance</returns>
        InterfaceInstance GetInterfaceInstanceByParentId(Guid id);

        #endregion

        #region Interface Environment
        /// <summary>
        /// Adds an environment
        /// </summary>
        /// <param name="environmentToAdd">The environment to add</param>
        void AddInterfaceEnvironment(InterfaceEnvironment environmentToAdd);

        /// <summary>
        /// Updates an environment
        /// </summary>
        /// <param name="environmentToUpadate">The environment to update</param>
        void UpdateInterfaceEnvironment(InterfaceEnvironment environmentToUpadate);

        /// <summary>
        /// Deletes an environment
        /// </summary>
        /// <param name="id">The id of the environment to delete</param>
        void DeleteInterfaceEnvironment(Guid id);

        /// <summary>
        /// Retrieves an environment from an specific interface
        /// </summary>
        /// <param name="idInterface">The id of the interface</param>
        /// <returns>The environment</returns>
        InterfaceEnvironment GetInterfaceEnviromentByInterface(Guid idInterface);

        #endregion

        #region Interface Resources
        /// <summary>
        /// Adds a resource
        /// </summary>
        /// <param name="resourceToAdd">The resource to add</param>
        void AddInterfaceResource(InterfaceResource resourceToAdd);

        /// <summary>
        /// Updates a resource
        /// </summary>
        /// <param name="resourceToUpadate">The resource to update</param>
        void UpdateInterfaceResource(InterfaceResource resourceToUpadate);

        /// <summary>
        /// Deletes a resource
        /// </summary>
        /// <param name="id">The id of the resource to delete</param>
        void DeleteInterfaceResource(Guid id);

        /// <summary>
        /// Retrieves the resources from an interface.
        /// </summary>
        /// <param name="idInterface">The id of the interface</param>
        /// <returns>The resource</returns>
        List<InterfaceResource> GetInterfaceResourceByInterface(Guid idInterface);

        /// <summary>
        /// Retrieves the resources from an interface instance.
        /// </summary>
        /// <param name="idInterfaceInstance">The id of the interface instance</param>
        /// <returns>The resource</returns>
        List<InterfaceResource> GetInterfaceResourceByInterfaceInstance(Guid idInterfaceInstance);
        #endregion

        #region Interface mapping
        /// <summary>
        /// Gets the mapping for the specified identifier
        /// </summary>
        /// <param name="idMapping">The mapping object identifier</param>
        /// <returns>The identified mapping object</returns>
        Mapping GetMapping(Guid idMapping);

        /// <summary>
        /// Add a new mapping object to the repository
        /// </summary>
        /// <param name="mapping">The mapping object to add</param>
        void AddMapping(Mapping mapping);

        /// <summary>
        /// Removes an existing mapping object from the repository
        /// </summary>
        /// <param name="idMapping">The identifier of the mapping object to remove</param>
        void DeleteMapping(Guid idMapping);

        /// <summary>
        /// Delete the thingies that got no parent
        /// </summary>
        void DeleteOrphanedInstances();

        #endregion
    }
}
