/*
 * Maps one row of the BAENVIRONMENT table to an object through LINQ to SQL attributes. Each public
 * property is backed by a private field and bound to a named column. The getters and setters do no
 * validation or conversion, so whatever the row holds is exposed as is.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Environments
{
    [Table(Name = "BAENVIRONMENT")]
    public class Environment
    {
        private Int32 _id;
        private String _envName;
        /// <summary>
        /// Nullable, so an environment row may carry no type; a null column stays null here.
        /// </summary>
        private Int32? _idEnvType;
        private Boolean _isCurrentEnv;
        private String _connString;
        private Guid _guid;
        private MetadataState _deploymentState;
        
        /// <summary>
        /// The database generates this key on insert, so a new object's value is not the stored one
        /// until LINQ to SQL fills it back after submission.
        /// </summary>
        [Column(Name = "idBAEnvironment", IsDbGenerated = true, IsPrimaryKey = true)]
        public Int32 Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Column(Name = "envName")]
        public String EnvName
        {
            get { return _envName; }
            set { _envName = value; }
        }

        [Column(Name = "idEnvType")]
        public Int32? IdEnvType
        {
            get { return _idEnvType; }
            set { _idEnvType = value; }
        }

        [Column(Name = "isCurrentEnv")]
        public Boolean IsCurrentEnv
        {
            get { return _isCurrentEnv; }
            set { _isCurrentEnv = value; }
        }

        [Column(Name = "connString")]
        public String ConnString
        {
            get { return _connString; }
            set { _connString = value; }
        }

        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        [Column(Name = "guidBAEnvironment")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets deployment
        /// </summary>
        [Column(Name = "dplyBAEnvironment")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
    }
}
