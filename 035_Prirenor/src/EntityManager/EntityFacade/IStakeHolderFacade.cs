/*
 * Declares read-only stakeholder lookups by user id: associated users, configured entities, and
 * base entities for the user's stakeholders.
 */
using PrireNor.EntityManager.EntityManager.Entities;
using PrireNor.EntityManager.Entities;
using System.Collections.Generic;

namespace PrireNor.EntityManager.EntityFacade
{
    public interface IStakeHolderFacade
    {
        IReadOnlyList<StakeholderAssociatedUser> GetStakeHolderAssociatedUser(int idUser);
        IEnumerable<CEntity> GetStakeholderEntitiesByUser(int idUser);
        List<Entities.BaseEntity> GetBaseEntitieStakeholders(int idUser);
    }
}
