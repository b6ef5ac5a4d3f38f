/*
 * Declares DWKpi, an abstract entity owned by a User through a composition relation, which in turn
 * owns a list of DWKpiContext parts.
 */
using System.Collections.Generic;


using PrireNor.Commons;
using PrireNor.Commons.Exceptions;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;

namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated.Data
{
    [Table("DWKpi"
        , TableContentType.Data)]
    public abstract class DWKpi
    {
        /// <summary>
        /// The parts attribute names idKpi, the same column DWKpiContext uses for its owner
        /// reference back to DWKpi.
        /// </summary>
        [Column("idKpi", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idKpi { get; set; }
        //-----------------------------------
        [Column("idUser", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract User idUser { get; set; }
        //-----------------------------------
        [Column("kpiDisplayName", CanBeNull = false)]
        public abstract string kpiDisplayName { get; set; }
        //----------------------------------
        [CompositionMultipleRelationParts(true, "idKpi")]
        public abstract List<DWKpiContext> DWKpiContextList { get; set; }
    }
}
