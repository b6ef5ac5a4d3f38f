/*
 * Declares GAMeasureAggregate, a leaf of the cube tree that stores one function name string for
 * the GAMeasure owning it through the idMeasure column.
 */
using PrireNor.Commons;
using PrireNor.Commons.Exceptions;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated.Data
{
    [Table("BAGAMeasureAggregate"
        , TableContentType.Data)]
    public abstract class GAMeasureAggregate
    {
        /// <summary>
        /// sFunctionName is held as plain text; nothing here limits which names are accepted.
        /// </summary>
        [Column("idMeasureAggregate", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idMeasureAggregate { get; set; }
        //-----------------------------------
        [Column("idMeasure", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract GAMeasure idMeasure { get; set; }
        //-----------------------------------
        [Column("sFunctionName", CanBeNull = false)]
        public abstract string sFunctionName { get; set; }
    }
}
