using System;
using System.Collections.Generic;
using System.Linq;
using LanguageExt;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using PrireNor.Resources.Interfaces;
using static LanguageExt.Prelude;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// 010's look-up of an attribute's guid by its id, through the entity manager's attribute map;
    /// none for an id the map does not hold.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class GuidUtilService : IGuidUtilService
    {
        public Option<Guid> GetAttributeGuidById(int idAttribute)
        {
            try
            {
                return Some(CEntityManager.GetAttributeGuidFromId(idAttribute));
            }
            catch (Exception e) when (e.Message == "id Attribute doesn't exist")
            {
                return None;
            }
        }
    }

    /// <summary>
    /// 010's parameter entities of a language by their guids: 001's entities multilanguage facade
    /// reads them by their ids.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class EntityDataResourceService : IEntityDataResourceService
    {
        private readonly IEntitiesMultilanguageFacade _entitiesMultilanguageFacade;

        public EntityDataResourceService(IEntitiesMultilanguageFacade entitiesMultilanguageFacade)
        {
            _entitiesMultilanguageFacade = entitiesMultilanguageFacade;
        }

        public List<ParameterEntityLocalization> GetEntities(string languageName, List<Guid> entities)
        {
            return _entitiesMultilanguageFacade.GetEntitiesResources(languageName, entities.Select(CEntityManager.GetEntityIdFromGuid).ToList());
        }
    }
}
