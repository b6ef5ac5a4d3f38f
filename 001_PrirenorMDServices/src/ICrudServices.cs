using System;
using System.Collections.Generic;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services
{
    /// <summary>
    /// Provides a interface for services related to CRUD operations
    /// </summary>
    /// <typeparam name="T">The element type to be managed by the services</typeparam>
    public interface ICrudServices<T> where T : IMetadataObject
    {
        /// <summary>
        /// Add or Insert a element to persistence
        /// </summary>
        /// <param name="obj">The element to be added or inserted</param>
        void Add(T obj);

        /// <summary>
        /// Update a element to persistence
        /// </summary>
        /// <param name="obj">The element to be updated</param>
        void Update(T obj);

        /// <summary>
        /// Delete the element with the id give as param
        /// </summary>
        /// <param name="id">The element id to be deleted</param>
        void Delete(System.Guid id);

        /// <summary>
        /// Get all elements registered
        /// </summary>
        /// <returns>A list with all elements</returns>
        List<T> GetAll();

        /// <summary>
        /// Get a element identified for a given id
        /// </summary>
        /// <param name="id">The element id</param>
        /// <returns>The element</returns>
        T GetById(Guid id);

        /// <summary>
        /// Get all children of a parent element
        /// </summary>
        /// <param name="parentId">The parent element id</param>
        /// <returns>A list with all element children</returns>
        List<T> GetByParentId(Nullable<Guid> parentId);

        /// <summary>
        /// Get a element with a given name without a specific parent
        /// </summary>
        /// <param name="name">The element name</param>
        /// <returns>A element with the given name</returns>
        T GetByName(string name);

        /// <summary>
        /// Get a element with a given name
        /// </summary>
        /// <param name="name">The element name</param>
        /// <param name="parentId">The parent id</param>
        /// <returns>A element with the given name</returns>
        T GetByName(string name, Nullable<Guid> parentId);

        /// <summary>
        /// Exist a element with a given id
        /// </summary>
        /// <param name="id">The element id</param>
        /// <returns>return true if a element with a given id exist</returns>
        bool ExistsById(Guid id);

        /// <summary>
        /// Exist a element with a given name
        /// </summary>
        /// <param name="name">The element name</param>
        /// <returns>return true if a element with a given name exist</returns>
        bool ExistsByName(string name);

        /// <summary>
        /// Exist a element with a given name with a specific parent
        /// </summary>
        /// <param name="name">The element name</param>
        /// <param name="parentId">The parent id</param>
        /// <returns>return true if a element with a given name exist</returns>
        bool ExistsByName(string name, Nullable<Guid> parentId);

        /// <summary>
        /// Check if the element has any reference
        /// </summary>
        /// <param name="id">Element id to check</param>
        /// <returns>Return true if the element has first level references</returns>
        bool ExistsTargetReferencesFirstLevel(Guid id);
    }
}
