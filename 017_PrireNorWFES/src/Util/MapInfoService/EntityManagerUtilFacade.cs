/*
 * Singleton wrapper over static entity manager calls, so mapping code can resolve entity ids
 * through an injected interface.
 */
using System;
using Prirenor.Injection.Attributes;

namespace PrireNor.WFES.Util.MapInfoService
{
    [Serializable]
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class EntityManagerUtilFacade : IEntityManagerUtilFacade
    {
        public int GetFactRelatedEntityID(int entityId, string xpath)
        {
            // Finds the fact at xpath on the entity and returns the id of its right-hand entity.
            // Returns 0 when no fact is found.
            var fact = PAL.Util.BACEntityManagerUtil.GetEMFactXPath(
                EntityManager.CEntityManager.GetEntity(entityId), xpath);
            if (fact != null)
                return fact.RightEntity.Id;
            return 0;
        }

        public int GetEntityIDFromGuid(string stringGuid)
        {
            // The Guid constructor throws FormatException when the string is not a valid GUID.
            return EntityManager.CEntityManager.GetEntityIdFromGuid(new Guid(stringGuid));
        }
    }
}
