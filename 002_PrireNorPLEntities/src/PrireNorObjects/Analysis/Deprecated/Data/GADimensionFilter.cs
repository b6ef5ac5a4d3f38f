/*
 * Declares GADimensionFilter, a leaf of the cube tree holding one value string. It is owned by a
 * GADimension through the idDimension column that GADimensionFilterList names as its link.
 */
using PrireNor.Commons;
using PrireNor.Commons.Exceptions;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated.Data
{
    [Table("BAGADimensionFilter"
        , TableContentType.Data)]
    public abstract class GADimensionFilter
    {
        /// <summary>
        /// All three columns here are declared CanBeNull = false.
        /// </summary>
        [Column("idDimensionFilter", CanBeNull = false)]
        [TypeColumnAttribute("Id")]
        public abstract int idDimensionFilter { get; set; }
        //-----------------------------------
        [Column("value", CanBeNull = false)]
        public abstract string value { get; set; }
        //-----------------------------------
        [Column("idDimension", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract GADimension idDimension { get; set; }
    }//end GADimensionFilter
}
