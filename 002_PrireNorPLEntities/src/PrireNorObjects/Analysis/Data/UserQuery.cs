/*
 * Declares UserQuery, an abstract entity describing one saved query. It records who owns the
 * query, what it is called, which report set and workflow scope it targets, a date window given as
 * two DateOffsetType references with optional lengths, and a filter string. The from and to
 * offsets are typed references to the DateOffsetType constants. idReportSet, by contrast, is a
 * bare int stored under the same column name that ReportSet uses for its Id, so nothing here ties
 * it to a ReportSet instance.
 */
using PrireNor.Commons;
using PrireNor.Commons.Exceptions;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Reports.Data;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.PrireNorObjects.Analysis.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Data
{
    /// <summary>
    /// Clase que define las consultas hechas por los usuarios del sistema
    /// </summary>
    [Table("GrUserQuery"
        , TableContentType.Data)]
    public abstract class UserQuery
    {
        /// <summary>
        /// Only idQuery, idUser, qryName, qryDescription and idReportSet declare CanBeNull = false.
        /// The workflow references, both offset types, both lengths and dimensionFilters do not,
        /// and the lengths are int? so they can be absent.
        /// </summary>
        [Column("idQuery", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idQuery { get; set; }
        //-----------------------------------
        [Column("idUser", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract User idUser { get; set; }
        //-----------------------------------
        [Column("qryName", CanBeNull = false)]
        public abstract string qryName { get; set; }
        //-----------------------------------
        [Column("qryDescription", CanBeNull = false)]
        public abstract string qryDescription { get; set; }
        //-----------------------------------
        [Column("idReportSet", CanBeNull = false)]
        public abstract int idReportSet{ get; set; }
        //-----------------------------------
        [Column("idWorkflow")]
        [ReferenceRelationUsedAttribute(true)]
        public abstract Workflow idWorkflow { get; set; }
        //-----------------------------------
        [Column("idWfClass")]
        [ReferenceRelationUsedAttribute(true)]
        public abstract WorkflowClass idWfClass { get; set; }
        //-----------------------------------
        [Column("idFromOffsetType")]
        [ReferenceRelationUsed(true)]
        public abstract DateOffsetType idFromOffsetType { get; set; }
        //-----------------------------------
        [Column("fromOffsetLength")]
        public abstract int? fromOffsetLength { get; set; }
        //-----------------------------------
        [Column("idToOffsetType")]
        [ReferenceRelationUsed(true)]
        public abstract DateOffsetType idToOffsetType { get; set; }
        //-----------------------------------
        [Column("toOffsetLength")]
        public abstract int? toOffsetLength { get; set; }
        //-----------------------------------
        [Column("dimensionFilters")]
        public abstract string dimensionFilters { get; set; }
    }//end UserQuery
}
