using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    /// <summary>
    /// Represents the WorkFlowDefinition entity
    /// <para>Only to be used as a base class for inheritance purpose.</para>       
    /// </summary>
    [Table("WorkFlowDefinition", TableContentType.Metadata)]
    public abstract class WorkFlowDefinition
    {
        /// <summary>
        /// Gets or sets the idWorkFlowDefinition for this instance.
        /// </summary>
        [Column("idWorkFlowDefinition", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idWorkFlowDefinition { get; set; }


        /// <summary>
        /// Gets or sets the idWorkflow for this instance.
        /// </summary>
        [Column("idWorkflow", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract Workflow idWorkflow { get; set; }

        /// <summary>
        /// Gets or sets the wfdFile for this instance.
        /// </summary>
        [Column("wfdFile")]
        public abstract Byte[] wfdFile { get; set; }

        /// <summary>
        /// Gets or sets the wfdCheckOut for this instance.
        /// </summary>
        [Column("wfdCheckOut", CanBeNull = false)]
        public abstract bool wfdCheckOut { get; set; }

        /// <summary>
        /// Gets or sets the wfdCheckOutUser for this instance.
        /// </summary>
        [Column("wfdCheckOutUser")]
        public abstract string wfdCheckOutUser { get; set; }

        /// <summary>
        /// Gets or sets the wfdCheckOutDate for this instance.
        /// </summary>
        [Column("wfdCheckOutDate")]
        public abstract Nullable<DateTime> wfdCheckOutDate { get; set; }

        /// <summary>
        /// Gets or sets the wfdCheckOutFolder for this instance.
        /// </summary>
        [Column("wfdCheckOutFolder")]
        public abstract string wfdCheckOutFolder { get; set; }

        /// <summary>
        /// Gets or sets the wfdCheckOutMachine for this instance.
        /// </summary>
        [Column("wfdCheckOutMachine")]
        public abstract string wfdCheckOutMachine { get; set; }

        /// <summary>
        /// Gets or sets the guidWorkflowDefinition for this instance.
        /// </summary>
        [Column("guidWorkflowDefinition", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidWorkflowDefinition { get; set; }

        /// <summary>
        /// Gets or sets the dplyWorkflowDefinition for this instance.
        /// </summary>
        [Column("dplyWorkflowDefinition", CanBeNull = false)]
        public abstract int dplyWorkflowDefinition { get; set; }


    }
}
