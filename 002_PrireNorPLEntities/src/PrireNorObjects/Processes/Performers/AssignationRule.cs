using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Constant;
using PrireNor.PL.PersistenceEngine.Attributes;
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers
{
    /// <summary>
    ///  Asignation rules are a restriction on a activity. This restriction allows or block the access to work in the activity
    ///  with one assignee, operation, user property or other. 
    /// </summary>
    [TableAttribute("AssignationRule", TableContentType.Undefined)]
    public abstract class AssignationRule
    {
		/// <summary>
		/// Identifies the structure as an Identity
		/// </summary>
		[Column("idAssigRule", CanBeNull = false)]
        [TypeColumn("Id")]
		public abstract Int32 Id { get; set; }

		/// <summary>
		/// Gets or Sets the task where this aggregate apply
		/// </summary>
		[Column("idTask", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
		public abstract Task Task { get; set; }

        /// <summary>
		/// Gets or Sets the method that executes Assigns the work in this activity.
		/// </summary>
        /// <value>
		/// An <see cref="Performers.Constant.AssignationMethod"/> that connotes the
		/// method used to assign the work.
		/// </value> 
		[Column("idAssigMethod", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract AssignationMethod AssignationMethod { get; set; }

        /// <summary>
		/// Gets or Sets the rule to evaluate to executse the assigne rule .
		/// </summary>
        /// <value>
		/// An <see cref="Rules.Rule"/> that connotes the
		/// method used to assign the work.
		/// </value> 
        [ReferenceRelationUsed(true)]
        [Column("idRule", CanBeNull = false)]
        public abstract Rule Rule { get; set; }


        /// <summary>
        /// Gets or Sets a guid used to sync objects in deployment time
        /// </summary>
        [Column("guidAssigRule", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or Sets the deployment state of this Deploy.
        /// </summary>
        /// <value>
        /// An <see cref="System.Int32"/> value that identifies the deployment state of this Deploy.
        /// </value>
        [Column("dplyAssigRule", CanBeNull = false)]
        public abstract Int32 DeploymentState { get; set; }

        /// <summary>
        ///   If Enabled property is set to true, the Assignation Rule  are validate before the Task are activate.
        ///</summary>
        [Column("assigRuleEnabled", CanBeNull = false)]
        public abstract Boolean Enabled { get; set; }

        /// <summary>
        /// Represents the assignees list over this assignation rule
        /// </summary>
        [CompositionMultipleRelationParts(true, "idAssigRule")]
        public abstract List<Assignee> AssigneeList { get; set; }

        /// <summary>
        /// Represents the assignee list operations over this restriction
        /// </summary>
        [CompositionMultipleRelationParts(true, "idAssigRule")]
        public abstract List<AssigneeOperation> AssigneeOperationList { get; set; }
    }
}
