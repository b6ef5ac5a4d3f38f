/*
 * Declares DWKpiContext, an abstract entity owned by one DWKpi through the idKpi column and listed
 * in that KPI's DWKpiContextList.
 */
using PrireNor.Commons;
using PrireNor.Commons.Exceptions;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated.Data
{
    [Table("DWKpiContext"
        , TableContentType.Data)]
    public abstract class DWKpiContext
    {
        /// <summary>
        /// Only the id, idKpi, idMeasureQualifier and kctUsesCustomQualifier are declared CanBeNull
        /// = false. kctDisplayName, kctFilters and kctTimeFilter are not, and kct_cdLevel and
        /// kct_cdOffset are int?, so they may be absent. idMeasureQualifier is a bare int, not an
        /// object reference.
        /// </summary>
        [Column("idKpiContext", CanBeNull = false)]
        [TypeColumnAttribute("Id")]
        public abstract int idKpiContext { get; set; }
        //-----------------------------------
        [Column("idKpi", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract DWKpi idKpi { get; set; }
        //-----------------------------------
        [Column("idMeasureQualifier", CanBeNull = false)]
        public abstract int idMeasureQualifier { get; set; }
        //-----------------------------------
        [Column("kctDisplayName")]
        public abstract string kctDisplayName { get; set; }
        //-----------------------------------
        [Column("kctFilters")]
        public abstract string kctFilters { get; set; }
        //-----------------------------------
        [Column("kctTimeFilter")]
        public abstract string kctTimeFilter { get; set; }
        //-----------------------------------
        [Column("kct_cdLevel")]
        public abstract int? kct_cdLevel { get; set; }
        //-----------------------------------
        [Column("kct_cdOffset")]
        public abstract int? kct_cdOffset { get; set; }
        //-----------------------------------
        [Column("kctUsesCustomQualifier", CanBeNull = false)]
        public abstract bool kctUsesCustomQualifier { get; set; }
    }
}
