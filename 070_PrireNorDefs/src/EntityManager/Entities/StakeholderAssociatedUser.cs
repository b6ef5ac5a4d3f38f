/*
 * Carries one link between a user and a stakeholder entity. It stores numeric ids and GUIDs for
 * both the user and the entity, the stakeholder id as a long, the entity name, a disabled flag and
 * a display name.
 */
namespace PrireNor.Defs.EntityManager.Entities 
{
    public class StakeholderAssociatedUser 
    {
        public int IdUser { get; set; }
        public System.Guid GuidUser { get; set; }
        public int IdEntity { get; set; }
        public System.Guid GuidEntity { get; set; }
        public long IdStakeHolder { get; set; }
        public string EntityName { get; set; }
        public bool Disabled { get; set; }
        public string DisplayName { get; set; }

        /// <summary>
        /// The parameter order differs from the property order: the entity GUID comes before the
        /// user GUID. disabled defaults to false and displayName to an empty string.
        /// </summary>
        public StakeholderAssociatedUser(int idUser, int idEntity, long idStakeHolder, string entityName, System.Guid guidEntity, System.Guid guidUser, bool disabled = false, string displayName = "")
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
