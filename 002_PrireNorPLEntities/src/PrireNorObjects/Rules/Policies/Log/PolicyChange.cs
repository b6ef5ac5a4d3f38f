/*
 * Maps one row of the BAPolicyChanges table onto an abstract class whose abstract properties are
 * each tagged with a column attribute, so a subclass must supply every getter and setter.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Log
{
    /// <summary>
    /// Entity representation of BizPolicies Log and Logger
    /// Changes in this class WILL BE LOST.
    /// </summary>
    [Table("BAPolicyChanges", TableContentType.Constant)]
    public abstract class PolicyChange
    {
        [TypeColumn("Id")]
        [Column("idBAPolicyChanges", CanBeNull = false)]
        public abstract int idBAPolicyChanges { get; set; }

        /// <summary>
        /// The change type is a plain int, and no set of allowed values is defined here.
        /// </summary>
        [Column("changeType", CanBeNull = false)]
        public abstract int changeType { get; set; }
        
        [Column("idUser", CanBeNull = false)]
        public abstract int idUser { get; set; }
        
        [Column("changeDate", CanBeNull = false)]
        public abstract DateTime changeDate { get; set; }
        
        /// <summary>
        /// Both XML snapshots are raw byte arrays whose columns are declared not nullable.
        /// </summary>
        [Column("xmlCodeBefore", CanBeNull = false)]
        public abstract byte[] xmlCodeBefore { get; set; }
        
        [Column("xmlCodeAfter", CanBeNull = false)]
        public abstract byte[] xmlCodeAfter { get; set; }
        
        /// <summary>
        /// These five link ids are nullable ints with no CanBeNull setting, so any of them may be
        /// absent on a given change.
        /// </summary>
        [Column("idBAPolicyRule")]
        public abstract int? idBAPolicyRule { get; set;}

        [Column("idBADecisionTable")]
        public abstract int? idBADecisionTable { get; set;}

        [Column("idBAPolicy")]
        public abstract int? idBAPolicy { get; set;}

        [Column("idBAPolicyVersion")]
        public abstract int? idBAPolicyVersion { get; set;}

        [Column("idBADefinition")]
        public abstract int? idBADefinition { get; set; }
    }
}
