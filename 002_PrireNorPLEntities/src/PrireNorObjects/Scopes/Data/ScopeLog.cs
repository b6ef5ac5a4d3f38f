/*
 * Declares a log row for table BAScopeLog, tagged as data content; it carries a byte-array history
 * and an integer version, and it refers to a scope by plain id rather than by object.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.Scopes.Data
{
    [Table("BAScopeLog",TableContentType.Data)]
    public abstract class ScopeLog 
    {


        [TypeColumn("Id")]
         [Column("id", CanBeNull=false)]
        public abstract Int32 id
        {
             get;
             set;
        }

         /// <summary>
         /// Nullable integer, so a log row may refer to no scope at all.
         /// </summary>
         [Column("idScope")]
        public abstract int? idScope
        {
             get;
             set;
        }

         [Column("disabled")]
        public abstract bool? disabled
        {
             get;
             set;
        }

         [Column("historyLog")]
        public abstract Byte[] historyLog
        {
             get;
             set;
        }

         [Column("version", CanBeNull=false)]
        public abstract Int32 version
        {
             get;
             set;
        }


    }
}
