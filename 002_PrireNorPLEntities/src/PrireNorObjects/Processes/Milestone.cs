/*
 * Maps the Phase metadata table under the name Milestone, so its properties read phase columns
 * such as phaseName, phaseDisplayName and idPhaseType. Id, Name and Guid are tagged as type
 * columns.
 */
using System;

using PrireNor.PL.Entities.PrireNorObjects.Processes.Constant;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    /// <summary>
    /// This class is the PL wrapper for the table Phase.
    /// </summary>
    [Table("Phase", TableContentType.Metadata)]
    public abstract class Milestone
    {
        #region Columns Mapping
        [TypeColumn("Id")]
        [Column("idPhase", CanBeNull = false)]
        public abstract int Id { get; set; }

        [Column("phaseName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract string Name { get; set; }

        
        [Column("phaseDisplayName")]
        public abstract string DisplayName { get; set; }

        [Column("phaseDescription")]
        public abstract string Description { get; set; }

        /// <summary>
        ///   Help text for milestone
        /// </summary>
        [Column("phaseHelpText")]
        public abstract string HelpText { get; set; }


        /// <summary>
        /// Resolves idPhaseType to a PhaseType reference, even though the property name
        /// MilestoneType does not match the column.
        /// </summary>
        [Column("idPhaseType", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract PhaseType MilestoneType { get; set; }

        /// <summary>
        /// Required link to the owning Workflow, marked CompositionMultipleRelationOwner.
        /// </summary>
        [Column("idWorkflow", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract Workflow Workflow { get; set; }

        [TypeColumn("Guid")]
        [Column("guidPhase", CanBeNull = false)]
        public abstract Guid Guid { get; set; }
        
        /// <summary>
        /// Only the diagram X position is mapped here, and it is nullable.
        /// </summary>
        [Column("DiagramXPos")]
        public abstract int? X { get; set; }
        
        /// <summary>
        /// Maps the non-null dplyPhase column.
        /// </summary>
        [Column("dplyPhase", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }
        #endregion
    }

}
