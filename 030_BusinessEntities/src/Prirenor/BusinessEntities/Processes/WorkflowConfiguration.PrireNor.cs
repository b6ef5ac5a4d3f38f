using System;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;


namespace PrireNor.BusinessEntities.Processes
{
    /// <summary>
    /// Information about workflow configuration
    /// </summary>
    [Table(Name = "WFCONFIG")]
    public class WorkflowConfiguration
    {
        /// <summary>
        /// Identifier for this configuration
        /// </summary>
        private int _id = default(int);

        /// <summary>
        /// Indicates whether the task logging is enabled or not
        /// </summary>
        private bool _enableTaskLogging = default(bool);

        /// <summary>
        /// Indicates whether the property logging is enabled or not
        /// </summary>
        private bool _enablePropertyLogging = default(bool);

        /// <summary>
        /// Indicates whether the alarms are enabled or not
        /// </summary>
        private bool _enableAlarms = default(bool);

        /// <summary>
        /// Indicates whether the notifications are enabled or not
        /// </summary>
        private bool _enableNotifications = default(bool);

        /// <summary>
        /// Workflow class who references this configuration
        /// </summary>
        private int _idWorkflowClass = default(int);

        /// <summary>
        /// A new configuration gets a fresh Guid. Loaded rows replace it with the value stored in
        /// guidWfConfig, which is used for metadata comparison.
        /// </summary>
        private Guid _guid = Guid.NewGuid();

        /// <summary>
        /// Deployment state
        /// </summary>
        private MetadataDeploymentState _deploymentState= default(MetadataDeploymentState);

        /// <summary>
        /// Identifier for this configuration
        /// </summary>
        [Column(Name = "idWfConfig", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// Indicates whether the task logging is enabled or not
        /// </summary>
        [Column(Name = "enableTaskLogging")]
        public bool EnableTaskLogging
        {
            get { return this._enableTaskLogging; }
            set { this._enableTaskLogging = value; }
        }

        /// <summary>
        /// Indicates whether the property logging is enabled or not
        /// </summary>
        [Column(Name = "enablePropertyLogging")]
        public bool EnablePropertyLogging
        {
            get { return this._enablePropertyLogging; }
            set { this._enablePropertyLogging = value; }
        }

        /// <summary>
        /// Indicates whether the alarms are enabled or not
        /// </summary>
        [Column(Name = "enableAlarms")]
        public bool EnableAlarms
        {
            get { return this._enableAlarms; }
            set { this._enableAlarms = value; }
        }

        /// <summary>
        /// Indicates whether the notifications are enabled or not
        /// </summary>
        [Column(Name = "enableNotifications")]
        public bool EnableNotifications
        {
            get { return this._enableNotifications; }
            set { this._enableNotifications = value; }
        }

        /// <summary>
        /// Workflow class who references this configuration
        /// </summary>
        [Column(Name = "idWfClass")]
        public int IdWorkflowClass
        {
            get { return this._idWorkflowClass; }
            set { this._idWorkflowClass = value; }
        }

        /// <summary>
        /// Unique id for metadata comparison
        /// </summary>
        [Column(Name = "guidWfConfig")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Deploy informacion
        /// </summary>
        [Column(Name = "dplyWfConfig")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Null until loaded or assigned. Setting this reference does not by itself change
        /// IdWorkflowClass in this class.
        /// </summary>
        private WorkflowClass _workflowClass = default(WorkflowClass);
        /// <summary>
        /// Workflow class who references this configuration
        /// </summary>
        [Association(ThisKey = "IdWorkflowClass", OtherKey = "Id")]
        public WorkflowClass WorkflowClass
        {
            get { return this._workflowClass; }
            set { this._workflowClass = value; }
        }

    }
}
