/*
 * Link table that shares one stored query with one user. Each row must name both, because neither
 * reference column can be null.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Reports.Data
{
    [Table("StoredQueryUser", TableContentType.Data)]
    public abstract class StoredQueryUser
    {
        #region Attributes
        [Column("idStoredQueryUser", CanBeNull = false),
        TypeColumn("Id")]
        public abstract int idStoredQueryUser { get; set; }
        #endregion Attributes

        #region Relations
        [Column("idStoredQuery", CanBeNull = false),
        ReferenceRelationUsed(true)]
        public abstract StoredQuery idStoredQuery { get; set; }

        /// <summary>
        /// A User object is read through the idUser column, which stores that user's id.
        /// </summary>
        [Column("idUser", CanBeNull = false),
        ReferenceRelationUsed(true)]
        public abstract User idUser { get; set; }
        #endregion Relations
    }
}
