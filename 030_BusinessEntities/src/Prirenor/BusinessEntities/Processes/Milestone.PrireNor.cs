using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Processes
{
    /// <summary>
    /// Represents a milestone, such as Start, End, Task.
    /// </summary>
    [Table(Name = "PHASE")]
    public class Milestone
    {
        #region members

        private int _id;
        /// <summary>
        /// Name must not be null on submit. The display name, description and help text may be
        /// null.
        /// </summary>
        private string _name;
        private string _displayName;
        private string _description;
        private string _helpText;
        /// <summary>
        /// This is stored by numeric value in idPhaseType, so reordering MilestoneType changes the
        /// type of existing rows.
        /// </summary>
        private MilestoneType _milestoneType;
        /// <summary>
        /// Every milestone belongs to exactly one workflow, and zero points at none.
        /// </summary>
        private int _idWorkflow;
        /// <summary>
        /// A null means there is no stored horizontal position.
        /// </summary>
        private int? _x;
        private MetadataDeploymentState _deploymentState;

        private Workflow _workflow;
        /// <summary>
        /// This list is null until it is loaded. It is filled from tasks whose IdMilestone matches
        /// this id.
        /// </summary>
        private List<Task> _tasks;

        /// <summary>
        /// A new Guid is created per instance, and the stored value replaces it when a row is
        /// loaded.
        /// </summary>
        private Guid _guid = Guid.NewGuid();

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Milestone"/> class.
        /// </summary>
        public Milestone() { }

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the unique id
        /// </summary>
        [Column(Name = "idPhase", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        [Column(Name = "phaseName", CanBeNull = false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the display name
        /// </summary>
        [Column(Name = "phaseDisplayName")]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        [Column(Name = "phaseDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Gets or sets the help text
        /// </summary>
        [Column(Name = "phaseHelpText")]
        public string HelpText
        {
            get { return _helpText; }
            set { _helpText = value; }
        }

        /// <summary>
        /// Gets or sets the type of the milestone.
        /// </summary>
        /// <value>The type of the milestone.</value>
        [Column(Name = "idPhaseType")]
        public MilestoneType MilestoneType
        {
            get { return _milestoneType; }
            set { _milestoneType = value; }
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
        /// Gets or sets the guid
        /// </summary>
        [Column(Name = "guidPhase")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets the x coordinate
        /// </summary>
        [Column(Name = "DiagramXPos")]
        public int? X
        {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// Gets or sets the deployment state.
        /// </summary>
        [Column(Name = "dplyPhase")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Gets or sets the workflow
        /// </summary>
        [Association(ThisKey = "IdWorkflow", OtherKey = "Id")]
        public Workflow Workflow
        {
            get { return _workflow; }
            set { _workflow = value; }
        }

        /// <summary>
        /// Gets or sets the tasks
        /// </summary>
        [Association(OtherKey = "IdMilestone")]
        public List<Task> Tasks
        {
            get { return _tasks; }
            set { _tasks = value; }
        }
        #endregion
    }
}
