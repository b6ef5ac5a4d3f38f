using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Processes
{
    /// <summary>
    /// Represents a functional area
    /// </summary>
    [Table(Name = "FUNCTIONALAREA")]
    public class Lane
    {
        private int _id;
        private string _name;
        private string _displayName;
        private string _description;
        /// <summary>
        /// This is the lane's own diagram offset. A null means no position is stored. LanePosition
        /// holds a position for each workflow.
        /// </summary>
        private int? _y;
        private MetadataDeploymentState _deploymentState;
        /// <summary>
        /// A null means a top-level lane. Lanes can nest without any limit on depth or any check
        /// for cycles.
        /// </summary>
        private int? _idParentLane;

        private Lane _parentLane;
        /// <summary>
        /// These lists are null until they are filled, so callers must not assume they are empty
        /// collections.
        /// </summary>
        private List<LanePosition> _lanePositions;
        private List<Task> _tasks;

        /// <summary>
        /// A new Guid is created per instance, and loaded rows overwrite it.
        /// </summary>
        private Guid _guid = Guid.NewGuid();

        public Lane() { }

        /// <summary>
        /// Gets or sets the unique id
        /// </summary>
        [Column(Name = "idFunctionalArea", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        [Column(Name = "faName")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the display name
        /// </summary>
        [Column(Name = "faDisplayName")]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        [Column(Name = "faDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Gets or sets the guid
        /// </summary>
        [Column(Name = "guidFunctionalArea")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets the y coordinate
        /// </summary>
        [Column(Name = "DiagramYPos")]
        public int? Y
        {
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// Gets or sets the deployment state.
        /// </summary>
        [Column(Name = "dplyFunctionalArea")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Gets or sets the id of the parent lane
        /// </summary>
        [Column(Name = "idParentFunctionalArea")]
        public int? IdParentLane
        {
            get { return _idParentLane; }
            set { _idParentLane = value; }
        }

        /// <summary>
        /// Gets the parent lane
        /// </summary>
        [Association(ThisKey = "IdParentLane", OtherKey = "Id")]
        public Lane ParentLane
        {
            get { return _parentLane; }
            set { _parentLane = value; }
        }

        /// <summary>
        /// Gets or sets the lane positions
        /// </summary>
        [Association(OtherKey = "IdLane")]
        public List<LanePosition> LanePositions
        {
            get { return _lanePositions; }
            set { _lanePositions = value; }
        }

        /// <summary>
        /// Gets or sets the tasks
        /// </summary>
        [Association(OtherKey = "IdLane")]
        public List<Task> Tasks
        {
            get { return _tasks; }
            set { _tasks = value; }
        }
    }
}
