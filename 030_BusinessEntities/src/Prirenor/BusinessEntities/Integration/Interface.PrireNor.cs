/*
 * Maps BAINTERFACE, one configured interface. A row holds a name, display name and required
 * description, and optional links to a system and an interface type. It also carries a Guid and
 * deployment state, plus settings for exchanging data: a flag for XML as a string, the integer
 * IntPropperObjs, a web-service type number and a content type string. The key is generated by the
 * database on insert.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Integration
{
    /// <summary>
    /// Tabla que mapea la tabla BAINTERFACE
    /// </summary>
    [Table(Name = "BAINTERFACE")]
    public class Interface
    {
        private int _id;
        private string _intName;
        private string _intDisplayName;
        private string _intDescription;
        /// <summary>
        /// Both ids are nullable, so an interface may be stored with no system or type as NULL
        /// columns; they are plain ids with no Association declared here.
        /// </summary>
        private int? _idSystem;
        private int? _idInterfaceType;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;
        /// <summary>
        /// A bool column that is false on a new instance until set.
        /// </summary>
        private bool _intXMLAsString;
        private int _intPropperObjs;
        /// <summary>
        /// Backs the WSType property and column; the field name differs from the property and
        /// column names, so look for both when changing it.
        /// </summary>
        private int _webserviceType;
        private string _contentType;

        [Column(Name = "idInterface", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        [Column(Name = "intName")]
        public string IntName
        {
            get
            {
                return _intName;
            }

            set
            {
                _intName = value;
            }
        }

        [Column(Name = "intDisplayName")]
        public string IntDisplayName
        {
            get
            {
                return _intDisplayName;
            }

            set
            {
                _intDisplayName = value;
            }
        }

        /// <summary>
        /// IntDescription is the only text column here declared CanBeNull = false, while IntName,
        /// IntDisplayName and ContentType may be NULL.
        /// </summary>
        [Column(Name = "intDescription", CanBeNull = false)]
        public string IntDescription
        {
            get
            {
                return _intDescription;
            }

            set
            {
                _intDescription = value;
            }
        }

        [Column(Name = "idSystem")]
        public int? IdSystem
        {
            get
            {
                return _idSystem;
            }

            set
            {
                _idSystem = value;
            }
        }

        [Column(Name = "idInterfaceType")]
        public int? IdInterfaceType
        {
            get
            {
                return _idInterfaceType;
            }

            set
            {
                _idInterfaceType = value;
            }
        }

        [Column(Name = "guidBAInterface")]
        public Guid Guid
        {
            get
            {
                return _guid;
            }
            set
            {
                _guid = value;
            }
        }

        [Column(Name = "dplyBAInterface")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        [Column(Name = "intXMLAsString")]
        public bool IntXMLAsString
        {
            get
            {
                return _intXMLAsString;
            }

            set
            {
                _intXMLAsString = value;
            }
        }

        [Column(Name = "intPropperObjs")]
        public int IntPropperObjs
        {
            get
            {
                return _intPropperObjs;
            }

            set
            {
                _intPropperObjs = value;
            }
        }

        [Column(Name = "WSType")]
        public int WSType
        {
            get
            {
                return _webserviceType;
            }

            set
            {
                _webserviceType = value;
            }
        }

        [Column(Name = "ContentType")]
        public string ContentType
        {
            get
            {
                return _contentType;
            }

            set
            {
                _contentType = value;
            }
        }
    }
}
