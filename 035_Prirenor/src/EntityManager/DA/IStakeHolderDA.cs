/*
 * Defines data access for links between users (idWFUser) and stakeholder entity instances. A link
 * is named by user id, entity id and stakeholder instance id, and carries autoMapping and disabled
 * flags. The calls insert or delete one link, delete every link of an entity, disable all
 * automatic links of a user, disable or enable a stakeholder, and read the associated users.
 * ExistStakeHolderMapping returns a nullable long rather than a bool.
 */
using PrireNor.EntityManager.MD;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web;
using PrireNor.Util;
using PrireNor.Configuration;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.EntityManager.DA;

namespace PrireNor.EntityManager.DA
{
    using Prirenor.Injection;

    public interface IStakeHolderDA
    {
        void DeleteAllRelationsFromStakeHolderByIdEnt(int idEnt);
        void InsertRelationStakeHolder(int idWFUser, int idEntity, long idEntitySH, bool autoMapping, bool disabled);
        void DeleteRelationStakeHolder(int idWFUser, int idEntity, long idEntitySH);
        void DisableAllAutomaticRelationsByUser(int idWFUser);

        List<EntityManager.Entities.StakeholderAssociatedUser> GetStakeHolderAssociatedUser();
        List<EntityManager.Entities.StakeholderAssociatedUser> GetAssociatedUsersByStakeholderId(int idEnt);
        /// <summary>
        /// Both ids are long here, while the other methods take an int entity id.
        /// </summary>
        EntityManager.Entities.StakeholderAssociatedUser GetStakeholderAssociatedUserByStakeholderId(long idStakeHolder, long idEnt);
        string GetStakeHolderTableName();
        long? ExistStakeHolderMapping(int idWFUser, int idEntity, bool autoMapping);
        void DisableStakeHolder(int idUser, int idEnt);
        void EnableStakeHolder(int idUser, int idEnt);
    }
}
