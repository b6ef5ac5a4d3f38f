using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Entities;
using Prirenor.EntityManager.Entity;
using Prirenor.EntityManager.Entity_States;
using Prirenor.Expression.Variables;
using Prirenor.Injection;
using Prirenor.Configuration;
using Prirenor.MD.Services.Core.Services.EntityMD;

namespace PrireNor.EntityManager.EntityFacade
{
    /// <summary>
    /// Reads and changes entity metadata by kind, id, name or guid.
    /// </summary>
    public interface IEntityMDFacade
    {
        List<BusinessEntities.Entities.Entity> GetAllParametricEntitiesInfo();
        List<BusinessEntities.Entities.Entity> GetAdministrableEntities();
        List<BusinessEntities.Entities.Entity> GetAllMasterEntitiesInfo();
        List<BusinessEntities.Entities.Entity> GetAllApplicationEntitiesInfo();
        List<BusinessEntities.Entities.Entity> GetAllSystemEntitiesInfo();
        List<BusinessEntities.Entities.Entity> GetAllStakeHolderEntitiesInfo();
        /// <summary>
        /// Name checks for entities, tables and display names before creating new ones.
        /// </summary>
        bool ExistsEntity(string name);
        bool ExistsTable(string name);
        bool ExistsEntityDisplayName(string name);
        BusinessEntities.Entities.Entity GetEntity(int idEnt);
        BusinessEntities.Entities.Entity GetEntity(string entityName);
        BusinessEntities.Entities.Entity GetEntity(Guid idEnt);
        /// <summary>
        /// Returns whether the update was applied.
        /// </summary>
        bool UpdateEntity(BusinessEntities.Entities.Entity entity);
        /// <summary>
        /// Removes a fact from the named entity.
        /// </summary>
        bool DeleteFact(string entityName, int idFact);
    }
}
