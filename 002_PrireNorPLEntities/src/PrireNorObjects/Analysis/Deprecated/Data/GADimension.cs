/*
 * Declares GADimension, a middle level of the cube tree. It is owned by a GACube through idCube
 * and itself owns GADimensionFilter parts linked back through idDimension.
 */
using System.Collections.Generic;


using PrireNor.Commons;
using PrireNor.Commons.Exceptions;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated.Data
{
    [Table("BAGADimension"
        , TableContentType.Data)]
    public abstract class GADimension
    {
        /// <summary>
        /// columnName and idCube are declared CanBeNull = false; the filter list has no Column
        /// attribute of its own.
        /// </summary>
        [Column("idDimension", CanBeNull = false)]
        [TypeColumnAttribute("Id")]
        public abstract int idDimension { get; set; }
        //-----------------------------------
        [Column("columnName", CanBeNull = false)]
        public abstract string columnName { get; set; }
        //-----------------------------------
        [Column("idCube", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract GACube idCube { get; set; }
        //-----------------------------------
        [CompositionMultipleRelationParts(true, "idDimension")]
        public abstract List<GADimensionFilter> GADimensionFilterList { get; set; }
    }//end GADimension
}
