/*
 * Describes a studio user as metadata in table BasUser. Full name, user name and domain are all
 * required strings, and idBasUser, userName and guidBasUser are the tagged identity columns.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.Security
{
    [Table("BasUser",TableContentType.Metadata)]
    public abstract class PrireNorStudioUser 
    {


        [TypeColumn("Id")]
         [Column("idBasUser", CanBeNull=false)]
        public abstract Int32 idBasUser
        {
             get;
             set;
        }

         [Column("fullName", CanBeNull=false)]
        public abstract String fullName
        {
             get;
             set;
        }

        [TypeColumn("Name")]
        [Column("userName", CanBeNull = false)]
        public abstract String userName
        {
            get;
            set;
        }

         [Column("domain", CanBeNull=false)]
        public abstract String domain
        {
             get;
             set;
        }

        [TypeColumn("Guid")]
        [Column("guidBasUser", CanBeNull = false)]
        public abstract Guid guidBasUser
        {
            get;
            set;
        }

         /// <summary>
         /// Like the other metadata classes here, this one pairs its Guid column with a required
         /// dply integer whose meaning is not set in this class.
         /// </summary>
         [Column("dplyBasUser", CanBeNull=false)]
        public abstract Int32 dplyBasUser
        {
             get;
             set;
        }


    }
}
