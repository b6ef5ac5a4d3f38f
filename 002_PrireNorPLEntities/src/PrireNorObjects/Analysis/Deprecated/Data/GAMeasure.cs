/*
 * Declares GAMeasure, owned by a GACube through idCube. It in turn owns a list of
 * GAMeasureAggregate parts linked back through idMeasure.
 */
using System.Collections.Generic;


using PrireNor.Commons;
using PrireNor.Commons.Exceptions;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated.Data
{
    [Table("BAGAMeasure"
        , TableContentType.Data)]
    public abstract class GAMeasure
    {
        /// <summary>
        /// columnName and idCube are declared CanBeNull = false; the aggregate list carries no
        /// Column attribute of its own.
        /// </summary>
        [Column("idMeasure", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idMeasure { get; set; }
        //-----------------------------------
        [Column("columnName", CanBeNull = false)]
        public abstract string columnName { get; set; }
        //-----------------------------------
        [Column("idCube", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract GACube idCube { get; set; }
        //-----------------------------------
        [CompositionMultipleRelationParts(true, "idMeasure")]
        public abstract List<GAMeasureAggregate> GAMeasureAggregateList { get; set; }
    }
}
