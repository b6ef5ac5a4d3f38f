/*
 * Declares GACube, the root of a composition tree. A StoredQuery owns the cube, and the cube owns
 * lists of GADimension and GAMeasure parts, each linked back through its idCube column.
 */
using System.Collections.Generic;


using PrireNor.Commons;
using PrireNor.Commons.Exceptions;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Reports.Data;

namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated.Data
{
    [Table("BAGACube"
        , TableContentType.Data)]
    public abstract class GACube
    {
        /// <summary>
        /// Both part lists name idCube as the linking column, matching the idCube owner property on
        /// GADimension and GAMeasure. cubeName and cubeDescription are not declared CanBeNull =
        /// false.
        /// </summary>
        [Column("idCube", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idCube { get; set; }
        //-----------------------------------
        [Column("idStoredQuery", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract StoredQuery idStoredQuery { get; set; }
        //-----------------------------------
        [Column("cubeName")]
        public abstract string cubeName { get; set; }
        //-----------------------------------
        [Column("cubeDescription")]
        public abstract string cubeDescription { get; set; }
        //-----------------------------------
        [CompositionMultipleRelationParts(true, "idCube")]
        public abstract List<GADimension> GADimensionList { get; set; }
        //-----------------------------------
        [CompositionMultipleRelationParts(true, "idCube")]
        public abstract List<GAMeasure> GAMeasureList { get; set; }
    }
}
