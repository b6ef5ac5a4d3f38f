/*
 * Maps a row of BADPLDEVBASELINE: a database name, a version number, a creation date, a deployment
 * state and a byte payload. A second byte payload is held in a DevelopmentBaselineData row. The
 * two are tied by Content on this side and Owner on the other, both matching this Id to the data
 * row's IdDevelopmentBaseline. Id is produced by the database on insert, so the data row can carry
 * a valid IdDevelopmentBaseline only once the baseline's Id is known.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment {
    [Table(Name = "BADPLDEVBASELINE")]
    public class DevelopmentBaseline
    {
        private int _id;

        /// <summary>
        /// A value-type column, so a new baseline holds Guid.Empty until a caller assigns a value;
        /// nothing in this class generates one.
        /// </summary>
        private System.Guid _guid;

        private string _dbName;

        private int _metadataVersion;

        /// <summary>
        /// No initializer, so an unassigned CreationDate holds DateTime.MinValue.
        /// EnvironmentOption.DateValue, by contrast, starts at SqlDateTime.MinValue.
        /// </summary>
        private System.DateTime _creationDate;

        private byte[] _basicContent;

        private MetadataDeploymentState _deploymentState;

        private DevelopmentBaselineData _content;

        public DevelopmentBaseline()
        {
        }

        [Column(Name = "idDevBaseline", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        [Column(Name = "guidDevBaseline")]
        public System.Guid Guid
        {
            get
            {
                return this._guid;
            }
            set
            {
                this._guid = value;
            }
        }

        [Column(Name = "dbName", CanBeNull = false)]
        public string DbName
        {
            get
            {
                return this._dbName;
            }
            set
            {
                this._dbName = value;
            }
        }

        /// <summary>
        /// Exposed as MetadataVersion but stored in the column dbVersion.
        /// </summary>
        [Column(Name = "dbVersion")]
        public int MetadataVersion
        {
            get
            {
                return this._metadataVersion;
            }
            set
            {
                this._metadataVersion = value;
            }
        }

        [Column(Name = "dbCreationDate")]
        public System.DateTime CreationDate
        {
            get
            {
                return this._creationDate;
            }
            set
            {
                this._creationDate = value;
            }
        }

        [Column(Name = "dbBasicData")]
        public byte[] BasicContent
        {
            get
            {
                return this._basicContent;
            }
            set
            {
                this._basicContent = value;
            }
        }

        [Column(Name = "dplyDevBaseline")]
        public MetadataDeploymentState DeploymentState
        {
            get
            {
                return this._deploymentState;
            }
            set
            {
                this._deploymentState = value;
            }
        }

        [Association(ThisKey = "Id", OtherKey = "IdDevelopmentBaseline")]
        public DevelopmentBaselineData Content
        {
            get
            {
                return this._content;
            }
            set
            {
                this._content = value;
            }
        }
    }
}
