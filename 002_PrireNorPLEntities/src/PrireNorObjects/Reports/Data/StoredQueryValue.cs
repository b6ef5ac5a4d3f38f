/*
 * Persistence mapping for one saved field value of a stored query. Each row ties a StoredQuery to
 * a Render from the forms namespace and carries the entered value, an optional rule id, output and
 * sort positions and an include flag.
 */
using PrireNor.PL.Entities.PrireNorObjects.Forms;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Reports.Data
{
    [Table("StoredQueryValue", TableContentType.Data)]
    public abstract class StoredQueryValue
    {
        #region Attributes
        [Column("idStoredQueryValue", CanBeNull = false),
        TypeColumn("Id")]
        public abstract int Id { get; set; }

        [ReferenceRelationUsed(true),
        Column("idStoredQuery", CanBeNull = false)]
        public abstract StoredQuery StoredQuery { get; set; }

        /// <summary>
        /// Required link to the Render whose value this row stores.
        /// </summary>
        [ReferenceRelationUsed(true),
        Column("idRender", CanBeNull = false)]
        public abstract Render Render { get; set; }

        [Column("sqvValue")]
        public abstract string Value { get; set; }

        /// <summary>
        /// Optional id only, not a loaded object, unlike the two references above.
        /// </summary>
        [Column("idRuleforValue")]
        public abstract int? RuleforValue { get; set; }

        /// <summary>
        /// Output and sort positions are both required ints, so every value row has a place in both
        /// orders.
        /// </summary>
        [Column("sqvOutputOrder", CanBeNull = false)]
        public abstract int OutputOrder { get; set; }

        [Column("sqvSortOrder", CanBeNull = false)]
        public abstract int SortOrder { get; set; }

        /// <summary>
        /// Required flag, never null, for whether this value takes part in the query.
        /// </summary>
        [Column("sqvInclude", CanBeNull = false)]
        public abstract bool Include { get; set; }
        #endregion Attributes
    }
}
