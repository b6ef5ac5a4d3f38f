using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Processes
{
    /// <summary>
    /// Represents the position of a lane in a workflow
    /// </summary>
    [Table(Name = "FUNCTIONALAREAPOSITION")]
    public class LanePosition
    {
        private int _id;
        /// <summary>
        /// This maps the idFunctionalArea column, which is the same key Lane uses as its id.
        /// </summary>
        private int _idLane;
        private int _idWorkflow;
        /// <summary>
        /// Unlike Lane.Y this is non-nullable, so a position always has a coordinate, with zero by
        /// default.
        /// </summary>
        private int _y;
        /// <summary>
        /// A new Guid is created per instance, and loaded rows overwrite it.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        /// <summary>
        /// This defaults to the enum's zero value.
        /// </summary>
        private MetadataDeploymentState _deploymentState;

        /// <summary>
        /// These are both resolved from the required ids. Each is null only when it is not loaded
        /// or the id matches no row.
        /// </summary>
        private Lane _lane;
        private Workflow _workflow;

        public LanePosition() { }

        /// <summary>
        /// Gets or sets the unique id
        /// </summary>
        [Column(Name = "idFunctionalAreaPosition", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the id of the lane
        /// </summary>
        [Column(Name = "idFunctionalArea")]
        public int IdLane
        {
            get { return _idLane; }
            set { _idLane = value; }
        }

        /// <summary>
        /// Gets or sets the id of the workflow
        /// </summary>
        [Column(Name = "idWorkflow")]
        public int IdWorkflow
        {
            get { return _idWorkflow; }
            set { _idWorkflow = value; }
        }

        /// <summary>
        /// Gets or sets the y coordinate
        /// </summary>
        [Column(Name = "DiagramYPos")]
        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// Gets or sets the guid
        /// </summary>
        [Column(Name = "guidFunctionalAreaPosition")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets the deployment state.
        /// </summary>
        [Column(Name = "dplyFunctionalAreaPosition")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Gets or sets the lane of this position
        /// </summary>
        [Association(ThisKey = "IdLane", OtherKey = "Id")]
        public Lane Lane
        {
            get { return _lane; }
            set { _lane = value; }
        }

        /// <summary>
        /// Gets or sets the workflow of this position
        /// </summary>
        [Association(ThisKey = "IdWorkflow", OtherKey = "Id")]
        public Workflow Workflow
        {
            get { return _workflow; }
            set { _workflow = value; }
        }
    }
}
