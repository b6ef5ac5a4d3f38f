/*
 * Records a request raised for a user in table UserPendingRequest as data content. It holds the
 * owning User, the request date and observation, whether the request has been attended, and an
 * optional solution date.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.Entities.PrireNorObjects.Security.Data;


namespace PrireNor.PL.Entities.PrireNorObjects.Security.Data
{
    [Table("UserPendingRequest",TableContentType.Data)]
    public abstract class UserPendingRequest 
    {


        [TypeColumn("Id")]
         [Column("idUserPendingRequest", CanBeNull=false)]
        public abstract Int32 idUserPendingRequest
        {
             get;
             set;
        }

         /// <summary>
         /// Owner side of a composition keyed by idUser, as in UserAuthorization and UserGroupUser.
         /// </summary>
         [CompositionMultipleRelationOwner(true)]
         [Column("idUser", CanBeNull=false)]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Organizations.Data.User idUser
        {
             get;
             set;
        }

         [Column("requestDate", CanBeNull=false)]
        public abstract DateTime requestDate
        {
             get;
             set;
        }

         [Column("requestObservation", CanBeNull=false)]
        public abstract String requestObservation
        {
             get;
             set;
        }

         /// <summary>
         /// requestAttended is required while solutionDate is nullable, so an unattended request
         /// can be stored with no solution date.
         /// </summary>
         [Column("requestAttended", CanBeNull=false)]
        public abstract Boolean requestAttended
        {
             get;
             set;
        }

         [Column("solutionDate")]
        public abstract DateTime? solutionDate
        {
             get;
             set;
        }


    }
}
