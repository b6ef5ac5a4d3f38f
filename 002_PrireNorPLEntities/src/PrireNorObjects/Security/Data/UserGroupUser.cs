/*
 * Links a User to a UserGroup in table BAUserGroupUser as data content, with a required include
 * flag on each link.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.Entities.PrireNorObjects.Security.Data;


namespace PrireNor.PL.Entities.PrireNorObjects.Security.Data
{
    [Table("BAUserGroupUser",TableContentType.Data)]
    public abstract class UserGroupUser 
    {


        [TypeColumn("Id")]
         [Column("idBAUserGroupUser", CanBeNull=false)]
        public abstract Int32 idBAUserGroupUser
        {
             get;
             set;
        }

         /// <summary>
         /// The group is marked as a reference relation, and the user, below, as the composition
         /// owner of the row.
         /// </summary>
         [ReferenceRelationUsed(true)]
         [Column("idBAUserGroup", CanBeNull=false)]
        public abstract UserGroup idBAUserGroup
        {
             get;
             set;
        }

         [CompositionMultipleRelationOwner(true)]
         [Column("idUser", CanBeNull=false)]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Organizations.Data.User idUser
        {
             get;
             set;
        }

         /// <summary>
         /// Required Boolean; how it affects membership is decided outside this class.
         /// </summary>
         [Column("userGroupUserInclude", CanBeNull=false)]
        public abstract Boolean userGroupUserInclude
        {
             get;
             set;
        }


    }
}
