/*
 * Returns the attribute list for one entity from a Hashtable of all entities' attributes kept in
 * the non-removable cache. On the first miss it builds and caches that table through
 * CEntityManager.LoadAllEntitiesAttribs.
 */
using Prirenor.Injection.Attributes;
using PrireNor.Cache;
using PrireNor.EntityManager;
using Prirenor.Web.Interfaces.Entities;
using System.Collections;
using System.Collections.Generic;

namespace Prirenor.EntityManager.Services.Polymorphic
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class AttributesInheritanceVisitor : IInheritanceVisitor
    {
        public List<T> Visit<T>(object entity)
        {
            var cEntity = entity as CEntity;
            var polymorphicInstance = (Hashtable)CCacheManager.NotRemovableCache.GetData("EAM", "*");

            if (polymorphicInstance == null)
            {
                polymorphicInstance = CEntityManager.LoadAllEntitiesAttribs();
                CCacheManager.NotRemovableCache.Add("EAM", "*", polymorphicInstance);
            }

            // Keyed by entity Id; an Id absent from the table yields null, which
            // PolymorphicService skips.
            return (List<T>)polymorphicInstance[cEntity.Id];
        }
    }
}
