/*
 * Passes stakeholder queries for a user straight through to the injected stakeholder manager. The
 * associated-user query goes to the manager's enabled-only variant, so disabled associations never
 * reach callers of this facade.
 */
using System.Collections.Generic;
using PrireNor.EntityManager.EntityManager.Entities;
using PrireNor.EntityManager.Persistence;
using Prirenor.Injection.Attributes;
using PrireNor.EntityManager.Entities;
using PrireNor.Cache;
using Prirenor.Interfaces.Entities;

namespace PrireNor.EntityManager.EntityFacade
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class StakeHolderFacade : IStakeHolderFacade
    {
        private readonly IStakeHoldeManager _manager = null;

        public StakeHolderFacade(IStakeHoldeManager manager)
        {
            _manager = manager;
        }

        public IReadOnlyList<StakeholderAssociatedUser> GetStakeHolderAssociatedUser(int idUser)
        {
            // Disabled associations are filtered out by the manager before the list is returned.
            return _manager.GetEnabledStakeHolderAssociatedUser(idUser);
        }

        public List<BaseEntity> GetBaseEntitieStakeholders(int idUser)
        {
            // Returns only the entities whose type is StakeHolder, as decided by the manager.
            return _manager.GetBaseEntitiesByUser(idUser);
        }

        public IEnumerable<CEntity> GetStakeholderEntitiesByUser(int idUser)
        {
            return _manager.GetStakeholderEntitiesByUser(idUser);
        }
    }
}
