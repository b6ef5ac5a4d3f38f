/*
 * Declares a data row for table BAUsersActivity: a byte-array payload keyed by its entry date.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Security.Data;


namespace PrireNor.PL.Entities.PrireNorObjects.Security.Data
{
    [Table("BAUsersActivity",TableContentType.Data)]
    public abstract class UserActivity 
    {


        [TypeColumn("Id")]
        [Column("entryDate", CanBeNull = false)]
        public abstract DateTime entryDate
        {
            get;
            set;
        }

         /// <summary>
         /// C# does not allow a member to share its enclosing type's name, so the property carries
         /// a trailing underscore while the column keeps the name UserActivity.
         /// </summary>
         [Column("UserActivity", CanBeNull=false)]
        public abstract Byte[] UserActivity_
        {
             get;
             set;
        }


    }
}
