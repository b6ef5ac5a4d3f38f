/*
 * Builds lightweight Entity objects for each stakeholder entity the stake manager returns for a
 * user, copying the guid, catalog name and display name; the result is an empty list when there
 * are none.
 */
using System.Collections.Generic;
using PrireNor.EntityManager;
using PrireNor.EntityManager.EntityFacade;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Entities;
using PrireNor.Web.Interfaces.Organization;

namespace PrireNor.Organization
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class UserManager : IUserManager2
    {
        readonly IStakeHoldeManager _stakeManager;

        public UserManager(IStakeHoldeManager stakeManager)
        {
            _stakeManager = stakeManager;
        }
        public IEnumerable<Entity> GetMyEntities(int userId)
        {
            var myEntities = new List<Entity>();
            var stakeEntities = _stakeManager.GetStakeholderEntitiesByUser(userId);

            foreach (var stakeMD in stakeEntities)
            {
                // Each item is cast to CEntity, so an item of any other type throws
                // InvalidCastException.
                var stakeEnt = (CEntity)stakeMD;
                var entity = new Entity
                {
                    Id = stakeEnt.GuidEnt,
                    CatalogName = stakeEnt.Name,
                    DisplayName = stakeEnt.DisplayName
                };

                myEntities.Add(entity);
            }

            return myEntities;
        }
    }
}
