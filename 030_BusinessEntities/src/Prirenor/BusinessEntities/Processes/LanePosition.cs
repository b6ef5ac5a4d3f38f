/*
 * Stores the vertical diagram position of one lane within one workflow, linking to Lane and
 * Workflow by their Id keys, so one lane can have a different Y in each workflow.
 */
using Prirenor.Persistence.Mapping;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name = "VWBA_FUNCTIONALAREAPOSITION")]
    public class LanePosition
    {
        [Column(Name = "idFunctionalAreaPosition", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column(Name = "idFunctionalArea")]
        public int IdLane { get; set; }

        [Column(Name = "idWorkflow")]
        public int IdWorkflow { get; set; }

        /// <summary>
        /// Not nullable, unlike Lane.Y, so a row saved without a value stores 0.
        /// </summary>
        [Column(Name = "DiagramYPos")]
        public int Y { get; set; }

        [Column(Name = "guidFunctionalAreaPosition")]
        public Guid Guid { get; set; } = Guid.NewGuid();

        [Column(Name = "dplyFunctionalAreaPosition")]
        public MetadataState DeploymentState { get; set; }

        [Association(ThisKey = "IdLane", OtherKey = "Id")]
        public Lane Lane { get; set; }

        [Association(ThisKey = "IdWorkflow", OtherKey = "Id")]
        public Workflow Workflow { get; set; }
    }
}
