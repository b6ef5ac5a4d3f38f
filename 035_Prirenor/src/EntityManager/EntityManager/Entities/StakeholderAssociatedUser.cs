/*
 * Plain data holder that pairs a user's id and Guid with an entity's id, Guid and name and a
 * stakeholder id, plus a disabled flag and a display name; every property stays settable after
 * construction.
 */
using System;

namespace PrireNor.EntityManager.EntityManager.Entities
{
    public class StakeholderAssociatedUser
    {
        public int IdUser { get; set; }
        public Guid GuidUser { get; set; }
        public int IdEntity { get; set; }
        public Guid GuidEntity { get; set; }
        public long IdStakeHolder { get; set; }
        public string EntityName { get; set; }
        public bool Disabled { get; set; }
        public string DisplayName { get; set; }

        /// <summary>
        /// disabled defaults to false and displayName to an empty string.
        /// </summary>
        public StakeholderAssociatedUser(int idUser, int idEntity, long idStakeHolder, string entityName, Guid guidEntity, Guid guidUser, bool disabled = false, string displayName = "")
        {
            IdUser = idUser;
            IdEntity = idEntity;
            IdStakeHolder = idStakeHolder;
            EntityName = entityName;
            GuidEntity = guidEntity;
            GuidUser = guidUser;
            Disabled = disabled;
            DisplayName = displayName;
        }
    }
}
