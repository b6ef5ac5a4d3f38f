/*
 * Declares the persisted shape of one scope data row: an abstract class tagged for table BAScope
 * as data content, whose abstract properties are each tagged with their column, so a subclass has
 * to supply the storage.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.PrireNorObjects.Forms;

namespace PrireNor.PL.Entities.PrireNorObjects.Scopes.Data
{
    [Table("BAScope",TableContentType.Data)]
    public abstract class Scope 
    {


        [TypeColumn("Id")]
         [Column("idScope", CanBeNull=false)]
        public abstract int idScope
        {
             get;
             set;
        }

         [Column("speScopeType", CanBeNull=false)]
        public abstract int speScopeType
        {
             get;
             set;
        }

         /// <summary>
         /// Raw byte content, marked CanBeNull=false; its layout is not read in this class.
         /// </summary>
         [Column("speContent", CanBeNull=false)]
        public abstract Byte[] speContent
        {
             get;
             set;
        }

         /// <summary>
         /// Nullable, so a scope row may exist with no case attached.
         /// </summary>
         [Column("idCase")]
        public abstract int? idCase
        {
             get;
             set;
        }

         [Column("SPESCOPEVER", CanBeNull=false)]
        public abstract int SPESCOPEVER
        {
             get;
             set;
        }


    }
}
