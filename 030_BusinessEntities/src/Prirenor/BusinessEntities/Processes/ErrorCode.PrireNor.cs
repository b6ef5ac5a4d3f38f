using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Processes
{
    /// <summary>
    /// Represents the error code definition
    /// </summary>
    [Table(Name = "BAERRORCODE")]
    public class ErrorCode
    {
        private int _id;
        /// <summary>
        /// CanBeNull false means the mapping rejects a null Name and a null DisplayName on submit.
        /// An empty string is still allowed.
        /// </summary>
        private string _name;
        private string _displayName;
        /// <summary>
        /// The description is optional and may stay null.
        /// </summary>
        private string _description;
        /// <summary>
        /// This defaults to the enum's zero value until it is set.
        /// </summary>
        private MetadataDeploymentState _deploymentState;
        /// <summary>
        /// A fresh Guid is assigned on every construction. A loaded row replaces it with the stored
        /// value.
        /// </summary>
        private Guid _guid = Guid.NewGuid();

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorCode"/> class.
        /// </summary>
        public ErrorCode()
        {
        }

        /// <summary>
        /// Gets or sets the unique id
        /// </summary>
        [Column(Name = "idErrorCode", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        [Column(Name = "ercdName", CanBeNull = false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the display name
        /// </summary>
        [Column(Name = "ercdDisplayName", CanBeNull = false)]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        [Column(Name = "ercdDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Gets or sets the guid
        /// </summary>
        [Column(Name = "guidErrorCode")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets DeploymentState
        /// </summary>
        [Column(Name = "dplyErrorCode")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
    }
}
