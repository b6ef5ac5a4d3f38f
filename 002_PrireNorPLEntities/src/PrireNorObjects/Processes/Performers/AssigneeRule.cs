using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Rules;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers
{
    /// <summary>
    /// Rules about asignees context
    /// </summary>
    [TableAttribute("AssigneeRule", TableContentType.Undefined)]
    public abstract class AssigneeRule
    {
        /// <summary>
        /// Identifies the structure as an Identity
        /// </summary>
        [Column("idAssigneeRule", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 Id { get; set; }


        /// <summary>
        /// Every assignee rule must name the user property it tests, because the column is declared
        /// not null. Deleting a user property that rules still point at would leave rows that
        /// cannot be loaded in full.
        /// </summary>
        [Column("idUserProperty", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Organizations.UserProperty UserProperty { get; set; }

        /// <summary>
		/// Gets or Sets the assignation rule
		/// </summary>
        /// <value>
		/// An <see cref="Performers.AssignationRule"/> that connotes the
		/// rule used to apply the assignation.
		/// </value> 
		[Column("idAssigneeOperation", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract AssigneeOperation AssigneeOperation { get; set; }

        /// <summary>
		/// Gets or Sets the operator used in the rule.
		/// </summary>
        /// <value>
		/// An <see cref="Performers.Constant.RuleOperator"/> that connotes the
		/// operator used in the rule.
		/// </value> 
		[Column("idRuleOperator", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract RuleOperator Operator { get; set; }

        /// <summary>
        /// Gets or Sets the expression to evaluate in the rule
        /// </summary>
        [WrapperAttribute()]
        [Column("assigneeRuleExpression")]
        public abstract CAssigneeRuleDepExpressionVOWrapper Expression { get; }

        /// <summary>
        /// This is a read-only wrapper over the stored key value for the user property, and it may
        /// be null. It lives next to Expression, so a rule can carry a literal key value, an
        /// expression, or both; the operator decides how they are compared.
        /// </summary>
        [Column("idUserPropKeyValue")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs.CAssigneeRuleDepUserPropVOWrapper UserPropertyKeyValue { get; }

        /// <summary>
        /// Gets or Sets the Rule used to evaluate the user in the assignation
        /// </summary>
        /// <value>
		/// An <see cref="Rules.Rule"/> that connotes the
		/// rule used to apply the user assignation.
		/// </value> 
        [Column("idRule")]
        [ReferenceRelationUsed(true)]
        public abstract Rule Rule { get; set; }

        /// <summary>
        /// Gets or sets a guid used to sync objects in deployment time
        /// </summary>
        [Column("guidAssigneeRule", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or Sets the deployment state of this Deploy.
        /// </summary>
        /// <value>
        /// An <see cref="System.Int32"/> value that identifies the deployment state of this Deploy.
        /// </value>
        [Column("dplyAssigneeRule", CanBeNull = false)]
        public abstract Int32 DeploymentState { get; set; }
    }
}
