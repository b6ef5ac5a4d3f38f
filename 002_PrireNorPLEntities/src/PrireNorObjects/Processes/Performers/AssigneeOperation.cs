using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers
{
    /// <summary>
    /// Represents a grouping of a rule for perform this rule it is possible to group a single set of rules
    /// </summary>
    [TableAttribute("AssigneeOperation", TableContentType.Undefined)]
    public abstract class AssigneeOperation
    {
        /// <summary>
        /// Identifies the structure as an Identity
        /// </summary>
        [Column("idAssigneeOperation", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 Id { get; set; }

        /// <summary>
		/// Gets or Sets the assignation rule
		/// </summary>
        /// <value>
		/// An <see cref="Performers.AssignationRule"/> that connotes the
		/// rule used to apply the assignation.
		/// </value> 
		[Column("idAssigRule", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract AssignationRule AssignationRule { get; set; }

        /// <summary>
        /// Determinates the kind of operation that it should be executed all rules in this operation (And = 1 or OR = 2 
        /// </summary>
        [Column("aoOperation", CanBeNull = false)]
        public abstract Int32 AoOperation { get; set; }

        /// <summary>
        /// If this parameter is true determinates that include the set of rules in this assignee operator 
        /// else exclude this set of rules
        /// </summary>
        [Column("aoInclude", CanBeNull = false)]
        public abstract Boolean AoInclude { get; set; }

        /// <summary>
		///  Gets or Sets if exist an assignee operator parent
		/// </summary>
        [Column("idParentAssigneeOper")]
        [ReferenceRelationUsed(true)]
        public abstract AssigneeOperation ParentAssigneeOperation { get; set; }

        /// <summary>
        /// Gets or sets a guid used to sync objects in deployment time
        /// </summary>
        [Column("guidAssigneeOperation", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or Sets the deployment state of this Deploy.
        /// </summary>
        /// <value>
        /// An <see cref="System.Int32"/> value that identifies the deployment state of this Deploy.
        /// </value>
        [Column("dplyAssigneeOperation", CanBeNull = false)]
        public abstract Int32 DeploymentState { get; set; }

        /// <summary>
        /// Represents a assignee rule entry its means that represents rules in the system this rules will associate
        /// users in diferent conditions (num of assignee, or validate by a condition
        /// </summary>
        [CompositionMultipleRelationParts(true, "idAssigneeOperation")]
        public abstract List<AssigneeRule> AssigneeRuleList { get; set; }

    }
}
