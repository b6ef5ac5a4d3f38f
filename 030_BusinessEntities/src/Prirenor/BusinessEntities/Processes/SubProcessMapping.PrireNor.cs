using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Processes
{
    /// <summary>
    /// Defines a SubProcessMapping object. 
    /// </summary>
    [Table(Name = "SUBPROCMAPPING")]
    public class SubProcessMapping
    {
        #region Instance variables

        /// <summary>
        /// Defines the id of the object
        /// </summary>
        private int _id;

        /// <summary>
        /// Defines the direction of the subprocess
        /// </summary>
        private int _direction;

        /// <summary>
        /// Defines the source process
        /// </summary>
        private string _source;

        /// <summary>
        /// Defines the target process
        /// </summary>
        private string _target;

        /// <summary>
        /// Defines the subprocess task
        /// </summary>
        private int _task;

        /// <summary>
        /// Defines the unique identifier of the object
        /// </summary>
        private Guid _guid = Guid.NewGuid();

        /// <summary>
        /// Defines the deployment state of the object
        /// </summary>
        private MetadataDeploymentState _deploymentState;

        #endregion

        #region Contructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SubProcessMapping() { }

        #endregion

        #region Properties methods

        /// <summary>
        /// Gets or sets the subprocessmapping Id.
        /// </summary>
        /// <value>
        /// The subprocess mapping id.
        /// </value>
        [Column(Name = "idSubProcMapping",
            IsPrimaryKey = true,
            IsDbGenerated = true)]
        public int Id 
        {
            // The database generates this value because the column is marked IsDbGenerated. It
            // stays 0 on a new object until SubmitChanges inserts the row, and LINQ to SQL then
            // writes the generated key back here.
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or ssets the direction
        /// </summary>
        /// <value>
        /// The direction of the mapping
        /// </value>
        [Column(Name = "direction")]
        public int Direction
        {
            // This is a plain int with no range check, so any value is stored as given.
            get { return _direction; }
            set { _direction = value; }
        }

        /// <summary>
        /// Gets or sets the source of the mapping
        /// </summary>
        /// <value>
        ///  The source of the mapping
        /// </value>
        [Column(Name = "source", CanBeNull = false)]
        public string Source
        {
            // The column is declared non-nullable, so leaving this null on an object that gets
            // inserted or updated will fail when changes are submitted.
            get { return _source; }
            set { _source = value; }
        }

        /// <summary>
        /// Gets or sets the target of the mapping
        /// </summary>
        /// <value>
        ///  The target of the mapping
        /// </value>
        [Column(Name = "target", CanBeNull = false)]
        public string Target
        {
            // The same non-null rule as Source applies here. A new SubProcessMapping starts with
            // both strings null, so callers must set them before saving.
            get { return _target; }
            set { _target = value; }
        }

        /// <summary>
        /// Gets or sets the Task related to the mapping
        /// </summary>
        /// <value>
        ///  The Task of the mapping
        /// </value>
        [Column(Name = "idTask")]
        public int Task
        {
            get { return _task; }
            set { _task = value; }
        }
        
        /// <summary>
        /// Gets or sets the guid of the object.
        /// </summary>
        /// <value>
        /// The guid of the object.
        /// </value>
        [Column(Name = "guidSubprocMapping")]
        public Guid Guid
        {
            // Each new instance gets a fresh Guid from the field initializer, so a row created in
            // code has an identifier before it is saved. LINQ to SQL overwrites it through this
            // setter when it loads an existing row.
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets the deployment state of the subprocess mapping.
        /// </summary>
        /// <value>
        /// The deployment state of the object.
        /// </value>
        [Column(Name = "dplySubprocMapping")]
        public MetadataDeploymentState DeploymentState
        {
            // The enum is stored in the column through LINQ to SQL's enum mapping. A new object
            // holds the enum's default value until it is set.
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        #endregion
    }
}
