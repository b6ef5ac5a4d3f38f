/*
 * Maps a row of BAINTERFACE through LINQ to SQL attributes. Each property passes straight through
 * to its backing field, with no validation of its own. A row records names, a description,
 * optional system and interface-type ids, a Guid and a deployment state. It also holds settings
 * stored as a flag, integer counts and a content type string.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.SqlTypes;

namespace Prirenor.BusinessEntities.Integration
{
    [Table(Name = "BAINTERFACE")]
    public class Interface
    {
        private int _id;
        private string _intName;
        private string _intDisplayName;
        private string _intDescription;
        /// <summary>
        /// These ids are nullable, so their columns can hold NULL, which reads back as null rather
        /// than 0.
        /// </summary>
        private int? _idSystem;
        private int? _idInterfaceType;
        private Guid _guid;
        private MetadataState _deploymentState;
        private bool _intXMLAsString;
        private int _intPropperObjs;
        private int _webserviceType;
        private string _contentType;

        [Column(Name = "idInterface", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id { get => _id; set => _id = value; }
        [Column(Name = "intName")]
        public string IntName { get => _intName; set => _intName = value; }
        [Column(Name = "intDisplayName")]
        public string IntDisplayName { get => _intDisplayName; set => _intDisplayName = value; }
        /// <summary>
        /// Unlike the other string columns in this class, intDescription is mapped with CanBeNull =
        /// false.
        /// </summary>
        [Column(Name = "intDescription", CanBeNull = false)]
        public string IntDescription { get => _intDescription; set => _intDescription = value; }
        [Column(Name = "idSystem")]
        public int? IdSystem { get => _idSystem; set => _idSystem = value; }
        [Column(Name = "idInterfaceType")]
        public int? IdInterfaceType { get => _idInterfaceType; set => _idInterfaceType = value; }
        [Column(Name = "guidBAInterface")]
        public Guid Guid { get => _guid; set => _guid = value; }
        /// <summary>
        /// The MetadataState enum is stored in dplyBAInterface, and LINQ to SQL converts between
        /// the enum and the column value.
        /// </summary>
        [Column(Name = "dplyBAInterface")]
        public MetadataState DeploymentState { get => _deploymentState; set => _deploymentState = value; }
        [Column(Name = "intXMLAsString")]
        public bool IntXMLAsString { get => _intXMLAsString; set => _intXMLAsString = value; }
        [Column(Name = "intPropperObjs")]
        public int IntPropperObjs { get => _intPropperObjs; set => _intPropperObjs = value; }
        /// <summary>
        /// The property and column are both named WSType, while the backing field is
        /// _webserviceType.
        /// </summary>
        [Column(Name = "WSType")]
        public int WSType { get => _webserviceType; set => _webserviceType = value; }
        [Column(Name = "ContentType")]
        public string ContentType { get => _contentType; set => _contentType = value; }
    }
}
