/*
 * Holds the stored credentials and sign-in state of one user for table UserAuth as data content.
 * The owning User comes through idUser, alongside the password, secret question and answer, lock
 * and expiry flags, last logon and password-change dates, and a failed-login counter.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.Entities.PrireNorObjects.Security.Data;


namespace PrireNor.PL.Entities.PrireNorObjects.Security.Data
{
    [Table("UserAuth",TableContentType.Data)]
    public abstract class UserAuthorization 
    {


        [TypeColumn("Id")]
         [Column("idUserAuth", CanBeNull=false)]
        public abstract Int32 idUserAuth
        {
             get;
             set;
        }

         /// <summary>
         /// Holds a User object as the owner of a composition through the idUser column; the type
         /// is written with its full namespace.
         /// </summary>
         [CompositionMultipleRelationOwner(true)]
         [Column("idUser", CanBeNull=false)]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Organizations.Data.User idUser
        {
             get;
             set;
        }

         /// <summary>
         /// password, secretQuestion and secretAnswer carry no CanBeNull=false, so any of them may
         /// be stored empty.
         /// </summary>
         [Column("password")]
        public abstract String password
        {
             get;
             set;
        }

         [Column("secretQuestion")]
        public abstract String secretQuestion
        {
             get;
             set;
        }

         [Column("secretAnswer")]
        public abstract String secretAnswer
        {
             get;
             set;
        }

         /// <summary>
         /// The two flags, both dates and failedLoginAttempts are non-nullable, so every row must
         /// carry values for all of them.
         /// </summary>
         [Column("locked", CanBeNull=false)]
        public abstract Boolean locked
        {
             get;
             set;
        }

         [Column("expired", CanBeNull=false)]
        public abstract Boolean expired
        {
             get;
             set;
        }

         [Column("lastLogonDate", CanBeNull=false)]
        public abstract DateTime lastLogonDate
        {
             get;
             set;
        }

         [Column("lastChangePasswordDate", CanBeNull=false)]
        public abstract DateTime lastChangePasswordDate
        {
             get;
             set;
        }

         [Column("failedLoginAttempts", CanBeNull=false)]
        public abstract Int32 failedLoginAttempts
        {
             get;
             set;
        }


    }
}
