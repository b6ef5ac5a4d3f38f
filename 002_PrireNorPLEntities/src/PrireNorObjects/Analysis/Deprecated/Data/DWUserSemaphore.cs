/*
 * Declares DWUserSemaphore, an abstract entity that ties a DWReport and a DWMeasure to one
 * DWEvaluationType constant, a goal value and up to four numeric thresholds. The user is given
 * only as an int Id.
 */
using PrireNor.Commons;
using PrireNor.Commons.Exceptions;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated.Data
{
    [Table("DWUserSemaphore"
        , TableContentType.Data)]
    public abstract class DWUserSemaphore
    {
        /// <summary>
        /// goalValue, evThres1 and evThres2 are required doubles, while evThres3 and evThres4 are
        /// double? without CanBeNull = false, so either may be absent. idEvaluationType holds one
        /// of the four DWEvaluationType instances, e.g. Id 1 is Monolytic_Lower_is_Better. Unlike
        /// DWKpi, idUser here is a bare int with no relation attribute.
        /// </summary>
        [Column("idUserSemaphore", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idUserSemaphore { get; set; }
        //-----------------------------------
        [Column("semName", CanBeNull = false)]
        public abstract string semName { get; set; }
        //-----------------------------------
        [Column("idReport", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract DWReport idReport { get; set; }
        //-------------------------------------
        [Column("idMeasure", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract DWMeasure idMeasure { get; set; }
        //-----------------------------------
        [Column("idUser", CanBeNull = false)]
        public abstract int idUser { get; set; }
        //-----------------------------------
        [Column("idEvaluationType", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract DWEvaluationType idEvaluationType { get; set; }
        //-----------------------------------
        [Column("goalValue", CanBeNull = false)]
        public abstract double goalValue { get; set; }
        //-----------------------------------
        [Column("evThres1", CanBeNull = false)]
        public abstract double evThres1 { get; set; }
        //-----------------------------------
        [Column("evThres2", CanBeNull = false)]
        public abstract double evThres2 { get; set; }
        //-----------------------------------
        [Column("evThres3")]
        public abstract double? evThres3 { get; set; }
        //-----------------------------------
        [Column("evThres4")]
        public abstract double? evThres4 { get; set; }
        //-----------------------------------
        [Column("requiredContext")]
        public abstract string requiredContext { get; set; }
        //-----------------------------------
        [Column("semDisplayName")]
        public abstract string semDisplayName { get; set; }
    }
}
