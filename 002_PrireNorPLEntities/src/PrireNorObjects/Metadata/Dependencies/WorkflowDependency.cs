using System;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Dependencies
{
    /// <summary>
    /// WorkflowDependency entity
    /// </summary>
    [Table("WorkflowDependency", TableContentType.Metadata)]
    public abstract class WorkflowDependency
    {
        #region Properties

        /// <summary>
        /// Gets or sets Id
        /// </summary>
        /// <value>The Id.</value>
        [Column("idWorkflowDependency", CanBeNull = false), TypeColumn("Id")]
        public abstract int idWorkflowDependency { get; set; }

        /// <summary>
        /// Gets or sets idWorkflow
        /// </summary>
        /// <value>The idWorkflow.</value>
        [Column("idWorkflow", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract Workflow idWorkflow { get; set; }

        /// <summary>
        /// Gets or sets childTable
        /// </summary>
        /// <value>The childTable.</value>
        [Column("childTable", CanBeNull = false)]
        public abstract string childTable { get; set; }

        /// <summary>
        /// Gets or sets idChildKey
        /// </summary>
        /// <value>The idChildKey.</value>
        [Column("idChildKey", CanBeNull = false)]
        public abstract string idChildKey { get; set; }

        /// <summary>
        /// Gets or sets guidWorkflowDependency
        /// </summary>
        /// <value>The guidWorkflowDependency.</value>
        [Column("guidWorkflowDependency", CanBeNull = false), TypeColumn("Guid")]
        public abstract Guid guidWorkflowDependency { get; set; }

        /// <summary>
        /// Gets or sets dplyWorkflowDependency
        /// </summary>
        /// <value>The dplyWorkflowDependency.</value>
        [Column("dplyWorkflowDependency", CanBeNull = false)]
        public abstract int dplyWorkflowDependency { get; set; }

        #endregion
    }
}
