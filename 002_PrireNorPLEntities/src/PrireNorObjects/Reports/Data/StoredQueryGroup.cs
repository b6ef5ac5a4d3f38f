/*
 * Link table that shares one stored query with one user group. Both references are required, so
 * each row pairs exactly one query with exactly one group.
 */
using PrireNor.PL.Entities.PrireNorObjects.Security;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Reports.Data
{
    [Table("StoredQueryGroup", TableContentType.Data)]
    public abstract class StoredQueryGroup
    {
        #region Attributes
        [TypeColumn("Id"),
        Column("idStoredQueryGroup", CanBeNull = false)]
        public abstract int idStoredQueryGroup { get; set; }
        #endregion Attributes

        #region Relations
        /// <summary>
        /// Holds the StoredQuery object itself; the column keeps its id.
        /// </summary>
        [Column("idStoredQuery", CanBeNull = false),
        ReferenceRelationUsed(true)]
        public abstract StoredQuery idStoredQuery { get; set; }

        [Column("idBAUserGroup", CanBeNull = false),
        ReferenceRelationUsed(true)]
        public abstract UserGroup idBAUserGroup { get; set; }
        #endregion Relations
    }
}
