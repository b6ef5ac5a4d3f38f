/*
 * Maps one milestone row, kept in the phase table, that belongs to a single workflow and groups
 * the tasks whose IdMilestone points at it; LINQ to SQL fills Workflow and Tasks through the
 * declared keys.
 */
using Prirenor.Persistence.Mapping;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name = "VWBA_PHASE")]
    public class Milestone
    {
        [Column(Name = "idPhase", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column(Name = "phaseName", CanBeNull = false)]
        public string Name { get; set; }

        [Column(Name = "phaseDisplayName")]
        public string DisplayName { get; set; }

        [Column(Name = "phaseDescription")]
        public string Description { get; set; }

        [Column(Name = "phaseHelpText")]
        public string HelpText { get; set; }

        /// <summary>
        /// The idPhaseType column is read straight into the MilestoneType enum, so the stored
        /// numbers must match the enum members' values.
        /// </summary>
        [Column(Name = "idPhaseType")]
        public MilestoneType MilestoneType { get; set; }

        [Column(Name = "idWorkflow")]
        public int IdWorkflow { get; set; }

        /// <summary>
        /// Gets or sets the Guid of the milestone
        /// </summary>
        [Column(Name = "guidPhase")]
        public Guid Guid { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Nullable horizontal diagram position; null when no position has been stored.
        /// </summary>
        [Column(Name = "DiagramXPos")]
        public int? X { get; set; }

        [Column(Name = "dplyPhase")]
        public MetadataState DeploymentState { get; set; }

        [Association(ThisKey = "IdWorkflow", OtherKey = "Id")]
        public Workflow Workflow { get; set; }

        [Association(OtherKey = "IdMilestone")]
        public List<Task> Tasks { get; set; }
    }
}
