/*
 * Persistence mapping for a saved report query in the data table StoredQuery. It holds the query's
 * name and description, an optional owning user and form id, search flags and the owned GACube
 * rows. StoredQueryGroup, StoredQueryUser and StoredQueryValue each point back at this entity
 * through its id.
 */
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated.Data;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Reports.Data
{
    [Table("StoredQuery", TableContentType.Data)]
    public abstract class StoredQuery
    {
        #region Attributes

        [Column("idStoredQuery", CanBeNull = false),
        TypeColumn("Id")]
        public abstract int idStoredQuery { get; set; }

        [Column("sqName", CanBeNull = false)]
        public abstract string sqName { get; set; }

        [Column("sqDescription")]
        public abstract string sqDescription { get; set; }

        /// <summary>
        /// Despite its name this property holds a User object; the column stores that user's id,
        /// and it may be empty because CanBeNull is not set to false.
        /// </summary>
        [Column("idUser"),
        ReferenceRelationUsed(true)]
        public abstract User idUser { get; set; }

        /// <summary>
        /// The nullable ints and bool mean a stored query can exist without a form, search scope or
        /// process state.
        /// </summary>
        [Column("idQueryForm")]
        public abstract int? idQueryForm { get; set; }

        [Column("sqSearchAllUsers")]
        public abstract bool? sqSearchAllUsers { get; set; }

        [Column("sqProcessState")]
        public abstract int? sqProcessState { get; set; }
        #endregion Attributes

        #region Relations
        /// <summary>
        /// Composition parts: the GACube rows belong to this query and are linked back through
        /// their idStoredQuery column.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idStoredQuery")]
        public abstract List<GACube> GACubeList { get; set; }
        #endregion Relations
    }
}
