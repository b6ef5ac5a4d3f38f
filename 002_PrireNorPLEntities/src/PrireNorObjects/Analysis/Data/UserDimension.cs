using PrireNor.Commons;
using PrireNor.Commons.Exceptions;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.Entities.PrireNorObjects.Processes;

namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Data
{
    /// <summary>
    /// Clase que define las dimensiones que tiene modeladas un usuario
    /// </summary>
    [Table("GrUserDimension"
        , TableContentType.Data)]
    public abstract class UserDimension
    {
        //---------------------------------------------------------------
        [Column("idUserDimension", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idUserDimension { get; set; }
        //-----------------------------------
        //Defining owner object to asure composition
        [Column("idUser", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract User idUser { get; set; }
        //-----------------------------------
        [Column("idWfClass", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract WorkflowClass idWfClass { get; set; }
        //-----------------------------------
        [Column("dimName", CanBeNull = false)]
        public abstract string dimName { get; set; }
        //-----------------------------------
        [Column("dimDisplayName", CanBeNull = false)]
        public abstract string dimDisplayName { get; set; }
        //-----------------------------------
        [Column("dimDescription", CanBeNull = false)]
        public abstract string dimDescription { get; set; }
        //-----------------------------------
        [Column("srcEntityPath", CanBeNull = false)]
        public abstract string srcEntityPath { get; set; }
    }//end UserDimension
}
