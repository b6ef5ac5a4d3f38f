using PrireNor.EntityManager.EntityManager.Entities;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using System;
using System.Collections.Generic;
using System.Collections;

namespace PrireNor.EntityManager.EntityFacade
{
   
    /// <summary>
    /// Manages links between platform users and stakeholder entity instances, including automatic
    /// mappings and the disabled flag on each link.
    /// </summary>
    public interface IStakeHoldeManager
    {
        /// <summary>
        /// Returns every stakeholder link of the user, whether enabled or disabled; use the enabled
        /// variant when disabled links must be ignored.
        /// </summary>
        IReadOnlyList<StakeholderAssociatedUser> GetStakeHolderAssociatedUser(int idUser);
        IReadOnlyList<StakeholderAssociatedUser> GetEnabledStakeHolderAssociatedUser(int idUser);
        /// <summary>
        /// Gets the stake holder associated user.
        /// </summary>
        /// <param name="idEntity">The id entity.</param>
        /// <param name="idEntitySh">The id entity sh.</param>
        Tuple<int, bool> GetStakeHolderAssociatedUser(int idEntity, object idEntitySh);


        /// <summary>
        /// Gets the stakeholder entities.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        IEnumerable<CEntity> GetStakeholderEntitiesByUser(int idUser);

        /// <summary>
        /// Gets the base entities by user.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        List<Entities.BaseEntity> GetBaseEntitiesByUser(int idUser);

        /// <summary>
        /// Deletes the stakeholder relations.
        /// </summary>
        /// <param name="idEnt">The id ent.</param>
        void DeleteStakeholderRelationsByEnt(int idEnt);
        
        /// <summary>
        /// Deletes the stakeholder automatic mapping.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        void DisableStakeholderAutomaticMappingByUser(int idUser);

        /// <summary>
        /// Deletes the stakeholder relation.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="idEntity">The id entity.</param>
        /// <param name="idEntitySH">The id entity SH.</param>
        void DeleteStakeholderRelation(int idUser, int idEntity, long idEntitySH);

        /// <summary>
        /// Adds the stakeholder relation.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="idEntity">The id entity.</param>
        /// <param name="idEntitySH">The id entity SH.</param>
        void AddStakeholderRelation(int idUser, int idEntity, long idEntitySH, bool autoMapping = false, bool disabled = false);

        /// <summary>
        /// Name of the table that stores the user to stakeholder links, for callers that build
        /// their own queries against it.
        /// </summary>
        string GetStakeHolderTableName();
        bool HasUserAnyRelatedStakeHolder(int idUser);
        IBaseEntity GetStakeholderEntity(int userId, int stakeholderId);
        IBaseEntity GetStakeholderEntity(int idUser, string entityName);
        /// <summary>
        /// The overload taking an int looks up by stakeholder entity id and the one taking a string
        /// by stakeholder name.
        /// </summary>
        ArrayList GetUsersForStakeholder(int entityShId);
        ArrayList GetUsersForStakeholder(string nameSh);
        /// <summary>
        /// The autoMapping argument narrows the check to mappings whose automatic flag matches it.
        /// </summary>
        bool ExistStakeholderMapping(int idUser, int idEntity, bool autoMapping);
        IBaseEntity GetUserForStakeholder(long idStakeHolder, long idEnt);
        /// <summary>
        /// Disabling keeps the link row so that EnableStakeHolder can restore it; delete it with
        /// DeleteStakeholderRelation instead.
        /// </summary>
        void DisableStakeHolder(int idUser, int idEnt);
        void EnableStakeHolder(int idUser, int idEnt);
    }
}
