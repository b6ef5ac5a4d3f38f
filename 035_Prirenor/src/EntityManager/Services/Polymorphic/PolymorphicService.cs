/*
 * Gathers the visitor's items for an entity and then for each ancestor reached through Extend. The
 * resulting list holds the entity's own items first, followed by its parent's, then its
 * grandparent's, and so on.
 */
using Prirenor.Injection.Attributes;
using PrireNor.EntityManager;
using Prirenor.Web.Interfaces.Entities;
using System.Collections.Generic;

namespace Prirenor.EntityManager.Services.Polymorphic
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class PolymorphicService : IPolymorphicService
    {
        #region IPolymorphicService

        public List<T> VisitParentsForCollection<T>(object entity, IInheritanceVisitor visitor)
        {
            return GetCollection<T>(entity, visitor);
        }
        #endregion

        #region Privates

        private List<T> GetCollection<T>(object entity, IInheritanceVisitor visitor)
        {
            var rawVisitResult = new List<T>();
            var cEntity = entity as CEntity;
            var visitResult = visitor.Visit<T>(cEntity);
            //First fill the list with the current entity attributes
            if (visitResult != null)
            {
                rawVisitResult.AddRange(visitResult);
            }
            // Process parent entities with recursion
            if (cEntity.Extend > 0)
            {
                // Extend holds the parent entity id, and recursion stops once it is 0 or less;
                // e.g. A extending B, where B's Extend is 0, returns A's items, then B's, and
                // stops.
                cEntity = CEntityManager.GetEntity(cEntity.Extend);
                rawVisitResult.AddRange(GetCollection<T>(cEntity, visitor));
            }
            return rawVisitResult;
        }
        #endregion
    }
}
