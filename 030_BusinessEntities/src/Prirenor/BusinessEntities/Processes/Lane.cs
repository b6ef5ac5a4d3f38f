/*
 * Maps one lane row with an optional parent lane, its vertical positions per workflow, and the
 * tasks placed in it; LINQ to SQL fills the related objects through associations keyed on Id.
 */
using Prirenor.Persistence.Mapping;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name = "VWBA_FUNCTIONALAREA")]
    public class Lane
    {
        [Column(Name = "idFunctionalArea", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column(Name = "faName")]
        public string Name { get; set; }

        [Column(Name = "faDisplayName")]
        public string DisplayName { get; set; }

        [Column(Name = "faDescription")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the Guid of the lane
        /// </summary>
        [Column(Name = "guidFunctionalArea")]
        public Guid Guid { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Nullable vertical diagram position stored on the lane row itself; per-workflow positions
        /// are kept separately in LanePositions.
        /// </summary>
        [Column(Name = "DiagramYPos")]
        public int? Y { get; set; }

        [Column(Name = "dplyFunctionalArea")]
        public MetadataState DeploymentState { get; set; }

        [Column(Name = "idParentFunctionalArea")]
        public int? IdParentLane { get; set; }

        [Association(ThisKey = "IdParentLane", OtherKey = "Id")]
        public Lane ParentLane { get; set; }

        /// <summary>
        /// Gets or sets the lane positions.
        /// </summary>
        /// <value>The lane positions.</value>
        [Association(OtherKey = "IdLane")]
        public List<LanePosition> LanePositions { get; set; }

        /// <summary>
        /// Tasks whose IdLane equals this lane's Id, since ThisKey defaults to the primary key.
        /// </summary>
        [Association(OtherKey = "IdLane")]
        public List<Task> Tasks { get; set; }
    }
}
