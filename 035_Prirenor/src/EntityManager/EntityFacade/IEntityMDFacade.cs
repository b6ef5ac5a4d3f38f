/*
 * Defines entity metadata calls that return business entity objects. Six list calls each return
 * one category of entity (parametric, administrable, master, application, system, stakeholder).
 * Three checks test whether an entity name, table name or display name exists. GetEntity resolves
 * one entity by int id, name or Guid, and UpdateEntity and DeleteFact report success as a bool.
 */
using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Entities;
using PrireNor.EntityManager.Entity;
using Prirenor.Injection;
using PrireNor.Configuration;

namespace PrireNor.EntityManager.EntityFacade
{
    public interface IEntityMDFacade
    {
        List<Prirenor.BusinessEntities.Entities.Entity> GetAllParametricEntitiesInfo();
        List<Prirenor.BusinessEntities.Entities.Entity> GetAdministrableEntities();
        List<Prirenor.BusinessEntities.Entities.Entity> GetAllMasterEntitiesInfo();
        List<Prirenor.BusinessEntities.Entities.Entity> GetAllApplicationEntitiesInfo();
        List<Prirenor.BusinessEntities.Entities.Entity> GetAllSystemEntitiesInfo();
        List<Prirenor.BusinessEntities.Entities.Entity> GetAllStakeHolderEntitiesInfo();
        bool ExistsEntity(string name);
        bool ExistsTable(string name);
        bool ExistsEntityDisplayName(string name);
        Prirenor.BusinessEntities.Entities.Entity GetEntity(int idEnt);
        Prirenor.BusinessEntities.Entities.Entity GetEntity(string entityName);
        Prirenor.BusinessEntities.Entities.Entity GetEntity(Guid idEnt);
        bool UpdateEntity(Prirenor.BusinessEntities.Entities.Entity entity);
        bool DeleteFact(string entityName, int idFact);
    }
}
