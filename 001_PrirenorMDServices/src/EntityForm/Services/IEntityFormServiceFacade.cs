using System;
using System.Collections.Generic;
using Prirenor.MD.Services.EntityForm.Entities;

namespace Prirenor.MD.Services.EntityForm.Services
{
    /// <summary>
    /// Provides a contract for Entity Form services
    /// </summary>
    public interface IEntityFormServiceFacade
    {
        /// <summary>
        /// Gets all the EntityForms
        /// </summary>
        /// <returns>A list of entity Forms</returns>
        List<Entities.EntityForm> GetAll();

        /// <summary>
        /// Gets the entity forms per entity
        /// </summary>
        /// <returns>A list of entity forms</returns>
        List<Entities.EntityForm> GetEntityFormsByParentId(Guid parentId);

        /// <summary>
        /// return an entity form only with basic info
        /// </summary>
        /// <param name="id">Entity Form id</param>
        /// <returns>An Entity form</returns>
        Entities.EntityForm GetById(Guid id);

        /// <summary>
        /// Persists the entity form.
        /// </summary>
        void Save(Entities.EntityForm entityForm);

        /// <summary>
        /// Returns true when an entity form with this id exists.
        /// </summary>
        bool ExistsById(Guid id);
    }
}
