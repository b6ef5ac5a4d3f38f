/*
 * Declares two abstract entity shapes whose attributes tie each property to a column. CustomPhase
 * is a named record owned by a User that references two Tasks through TaskFrom and TaskTo.
 * PhaseInstance points back to one CustomPhase by object reference, while its Case stays a plain
 * int. Every property is abstract with get and set, so neither class holds state itself and a
 * concrete subclass must supply storage.
 */
using System;

using PrireNor.Commons;
using PrireNor.Commons.Exceptions;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Reports.Data;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.Entities.PrireNorObjects.Processes;

namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Data
{
    /// <summary>
    /// Id also carries TypeColumn("Id"), and User, TaskFrom and TaskTo carry
    /// ReferenceRelationUsed(true). Every column in this class is declared CanBeNull = false.
    /// </summary>
    [Table("GrCustomPhase"
       , TableContentType.Data)]
    public abstract class CustomPhase
    {
        [Column("idCustomPhase", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }
        //-----------------------------------
        [Column("idUser", CanBeNull = false)]
        [ReferenceRelationUsedAttribute(true)]
        public abstract User User { get; set; }
        //-----------------------------------
        [Column("cphName", CanBeNull = false)]
        public abstract string Name { get; set; }
        //-----------------------------------
        [Column("cphDescription", CanBeNull = false)]
        public abstract string Description { get; set; }
        //-----------------------------------
        [Column("idTaskFrom", CanBeNull = false)]
        [ReferenceRelationUsedAttribute(true)]
        public abstract Task TaskFrom { get; set; }
        //-----------------------------------
        [Column("idTaskTo", CanBeNull = false)]
        [ReferenceRelationUsedAttribute(true)]
        public abstract Task TaskTo { get; set; }
    }

    /// <summary>
    /// DurationMinutes is the only optional value here: its column lacks CanBeNull = false and its
    /// type is int?, while DateFrom and DateTo are required.
    /// </summary>
    [Table("GrPhaseInstance"
        , TableContentType.Data)]
    public abstract class PhaseInstance
    {
        /// <summary>
        /// Unlike Case, which stores idCase as a bare int, the CustomPhase property holds the
        /// referenced object and is tagged ReferenceRelationUsed(true).
        /// </summary>
        [Column("idPhaseInstance", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }
        //-----------------------------------
        [Column("idCustomPhase", CanBeNull = false)]
        [ReferenceRelationUsedAttribute(true)]
        public abstract CustomPhase CustomPhase { get; set; }
        //-----------------------------------
        [Column("idCase", CanBeNull = false)]
        public abstract int Case { get; set; }
        //-----------------------------------
        [Column("dateFrom", CanBeNull = false)]
        public abstract System.DateTime DateFrom { get; set; }
        //-----------------------------------
        [Column("dateTo", CanBeNull = false)]
        public abstract DateTime DateTo { get; set; }
        //-----------------------------------
        [Column("durationMinutes")]
        public abstract int? DurationMinutes { get; set; }

    }
}
