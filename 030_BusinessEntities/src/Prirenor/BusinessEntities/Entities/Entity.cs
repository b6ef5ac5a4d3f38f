using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using Prirenor.BusinessEntities.Forms;
using Prirenor.Persistence;


namespace Prirenor.BusinessEntities.Entities
{
	/// <summary>
	/// This business entity defines the entity.
	/// </summary>
	[Table(Name = "ENTITY")]
	public class Entity
	{
		#region Fields (31) 

		/// <summary>
		/// Field for Id
		/// </summary>
		private int _id;
		/// <summary>
		/// Field for Name
		/// </summary>
		private string _name;
		/// <summary>
		/// Field for DisplayName
		/// </summary>
		private string _displayName;
		/// <summary>
		/// Field for type
		/// </summary>
		private int _type;
		/// <summary>
		/// Field for source
		/// </summary>
		private string _source;
		/// <summary>
		/// Field that holds the source type
		/// </summary>
		private int _sourceType;
		/// <summary>
		/// Field that holds the SurrogateKey of the Entity
		/// </summary>
		private string _surrogateKey;
		/// <summary>
		/// Field that holds the displayAttribute of the Entity
		/// </summary>
		private string _displayAttribute;
		/// <summary>
		/// Field for Guid
		/// </summary>
		private Guid _guid;
		/// <summary>
		/// Field for special work area indicates if the entity is hierarchical
		/// </summary>
		private int? _idParentEntity;
		/// <summary>
		/// Id reference to form of tipo display
		/// </summary>
		private Guid? _idDisplayForm;
		/// <summary>
		/// Id reference to form of tipo edit
		/// </summary>
		private Guid? _idEditForm;
		/// <summary>
		/// Id reference to form of tipo add
		/// </summary>
		private Guid? _idAddForm;
		/// <summary>
		/// Advanced Attribute, allow or not delete the work area
		/// </summary>
		private bool _allowDelete;
		/// <summary>
		/// Field that holds the cache time out for work area records
		/// </summary>
		private int? _sourceCacheTimeOut;
		/// <summary>
		/// Field that holds the global transaction timeout (in seconds) for this entity
		/// </summary>
		private int? _sourceGlobalTimeOut;		
			/// <summary>
		/// Class's description
		/// </summary>
		private string _description;
		/// <summary>
		/// Defines if the entity could be used with administrative purposes or not
		/// </summary>
		private bool _isAdministrable;
		/// <summary>
		/// Field for guid assembly that contain source class
		/// </summary>
		private Guid? _idSourceClass;
		/// <summary>
		/// Field for id assembly that contain source class
		/// </summary>
		private int? _idSourceAssembly;
		/// <summary>
		/// Field for external DB data course
		/// </summary>
		private string _sourceSystem;
		/// <summary>
		/// Field for contentType of entity (Default or Ecm)
		/// </summary>
		private int _contentType;
		/// <summary>
		/// Field for extension source of entity
		/// </summary>
		private string _extendedSource;
		/// <summary>
		/// Field for flag to indicate of logging
		/// </summary>
		private int _logged;
		/// <summary>
		/// Flag to indicate it is replicated
		/// </summary>
		private bool _isReplicated;
		/// <summary>
		/// Id of the work area Replication
		/// </summary>
		private Guid? _idSourceReplication;

		/// <summary>
		/// Field for flag that indicates the status of the metadata with respect to the deployment mechanism
		/// </summary>
		private MetadataState _deploymentState;

		/// <summary>
		/// Field for guid assembly that contain source provider
		/// </summary>
		private Guid? _idSourceProvider;

		/// <summary>
		/// Flag that indicates the version of the forms metadata
		/// </summary>
		private int _formsVersion;

		//EK 10.1 Migration
		/// <summary>
		/// EK source connection for this entity.
		/// 1= default, 0= BDMPrirenor Data Base, other= external DB
		/// </summary>
		private string _ekSource;

		/// <summary>
		/// EXTEND = 0 es la default (entidad estándar).
		/// EXTEND = 1 entidad de usuario
		/// </summary>
		private int? _extend;

		/// <summary>
		/// Backing store for ExtendEntity. The association resolves it by matching the Extend value
		/// against another entity's Id, so it points to a row of this same table.
		/// </summary>
		private Entity _extendEntity;
		#endregion Fields 

		#region references

		/// <summary>
		/// The reference fields below are filled only through the associations further down.
		/// Setting one does not update the matching Id column, so keep both in step when building
		/// an entity by hand.
		/// </summary>
		private Entity _parentEntity;
		private Form _displayForm;
		private Form _editForm;
		private Form _addForm;
		private List<Attribute> _attributes;

		#endregion references

		#region Constructor

		/// <summary>
		/// Default Constructor
		/// </summary>
		public Entity()
		{
		}

		#endregion Constructor 

		#region Properties (31) 

		/// <summary>
		/// Primary Key ID
		/// </summary>
		[Column(Name = "idEnt", IsDbGenerated = true, IsPrimaryKey = true)]
		public int Id
		{
			// LINQ to SQL assigns this key on insert because the column is database generated. A
			// value set before insert is not written to the row.
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		/// <summary>
		/// Name of the entity
		/// </summary>
		[Column(Name = "entName", CanBeNull = false)]
		public string Name
		{
			// Name is mapped with CanBeNull = false, so a null here is rejected by the database
			// when the row is submitted.
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// DisplayName of the entity
		/// </summary>
		[Column(Name = "entDisplayName")]
		public string DisplayName
		{
			get
			{
				return _displayName;
			}
			set
			{
				_displayName = value;
			}
		}

		/// <summary>
		/// Type of the entity
		/// </summary>
		[Column(Name = "entType")]
		public int Type
		{
			get
			{
				return _type; }
			set
			{
				_type = value;
			}
		}

		/// <summary>
		/// Source of entity
		/// </summary>
		[Column(Name = "entSrc", CanBeNull = false)]
		public string Source
		{
			// Source is mapped as not nullable, so every entity must have a source string before
			// it is inserted.
			get
			{
				return _source;
			}
			set
			{
				_source = value;
			}
		}

		/// <summary>
		/// Type of source
		/// </summary>
		[Column(Name = "entSrcType")]
		public int SourceType
		{
			get
			{
				return _sourceType;
			}
			set
			{
				_sourceType = value;
			}
		}

		/// <summary>
		/// SurrogateKey of the Entity
		/// </summary>
		[Column(Name = "entSurrogateKey")]
		public string SurrogateKey
		{
			get
			{
				return _surrogateKey;
			}
			set
			{
				_surrogateKey = value;
			}
		}

		/// <summary>
		/// Display attribute of the Entity
		/// </summary>
		[Column(Name = "entDisplayAttrib")]
		public string DisplayAttribute
		{
			get
			{
				return _displayAttribute;
			}
			set
			{
				_displayAttribute = value;
			}
		}

		/// <summary>
		/// Guid External Id 
		/// </summary>
		[Column(Name = "guidEnt")]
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

		/// <summary>
		/// Special work area field
		/// </summary>
		[Column(Name = "idParentEnt")]
		public int? IdParentEntity
		{
			// A null value means the entity has no parent. A value must match the Id of another
			// row in this same table for ParentEntity to resolve.
			get
			{
				return _idParentEntity;
			}
			set
			{
				_idParentEntity = value;
			}
		}

		/// <summary>
		/// Id reference to form of tipo display
		/// </summary>
		[Column(Name = "idDisplayForm")]
		public Guid? IdDisplayForm
		{
			// Null means there is no custom display form. Otherwise the value is matched against
			// Form.Id by the DisplayForm association.
			get
			{
				return _idDisplayForm;
			}
			set
			{
				_idDisplayForm = value;
			}
		}

		/// <summary>
		/// Id reference to form of tipo edit
		/// </summary>
		[Column(Name = "idEditForm")]
		public Guid? IdEditForm
		{
			get
			{
				return _idEditForm;
			}
			set
			{
				_idEditForm = value;
			}
		}

		/// <summary>
		/// Id reference to form of tipo add
		/// </summary>
		[Column(Name = "idAddForm")]
		public Guid? IdAddForm
		{
			get
			{
				return _idAddForm;
			}
			set
			{
				_idAddForm = value;
			}
		}

		/// <summary>
		/// Advanced Attribute allow or not delete the work area
		/// </summary>
		[Column(Name = "AllowDelete")]
		public bool AllowDelete
		{
			get
			{
				return _allowDelete;
			}
			set
			{
				_allowDelete = value;
			}
		}

		/// <summary>
		/// Field that holds the cache time out for work area records
		/// </summary>
		[Column(Name = "entSrcCacheTimeOut")]
		public int? SourceCacheTimeOut
		{
			get
			{
				return _sourceCacheTimeOut;
			}
			set
			{
				_sourceCacheTimeOut = value;
			}
		}

		/// <summary>
		/// Field for guid assembly that contain source class
		/// </summary>
		[Column(Name = "guidSrcClass")]
		public Guid? GuidSourceClass
		{
			// The property name says Guid while the backing field is named _idSourceClass. Both
			// refer to the column guidSrcClass.
			get
			{
				return _idSourceClass;
			}
			set
			{
				_idSourceClass = value;
			}
		}

		/// <summary>
		/// Field for id assembly that contain source class
		/// </summary>
		[Column(Name = "idSrcAssembly")]
		public int? IdSourceAssembly
		{
			get
			{
				return _idSourceAssembly;
			}
			set
			{
				_idSourceAssembly = value;
			}
		}

		/// <summary>
		/// Class's description
		/// </summary>
		[Column(Name = "entDescription")]
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}
		
		/// <summary>
		/// Indicates if the entity could be used for administrative purposes or not
		/// </summary>
		[Column(Name="entAdministrable")]
		public bool IsAdministrable {
			get { return _isAdministrable; }
			set { _isAdministrable = value; }
		}

		/// <summary>
		/// External DB data courcse.
		/// </summary>
		[Column(Name = "entSrcSystem")]
		public string SourceSystem
		{
			get
			{
				return _sourceSystem;
			}
			set
			{
				_sourceSystem = value;
			}
		}

		/// <summary>
		/// Field for contentType of entity (Default or Ecm).
		/// </summary>
		[Column(Name = "entContentType")]
		public int ContentType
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

		/// <summary>
		/// Field for extension source of entity.
		/// </summary>
		[Column(Name = "entExtSrc")]
		public string ExtendedSource
		{
			get
			{
				return _extendedSource;
			}
			set
			{
				_extendedSource = value;
			}
		}
		
		/// <summary>
		/// Field that holds the global transaction timeout (in seconds) for this entity
		/// </summary>
		[Column(Name = "entSrcGlobalTimeOut")]
		public int? SourceGlobalTimeOut
		{
			get
			{
				return _sourceGlobalTimeOut;
			}
			set
			{
				_sourceGlobalTimeOut = value;
			}
		}		

		/// <summary>
		/// Field for flag of logging.
		/// </summary>
		[Column(Name = "entLogged")]
		public int Logged
		{
			get
			{
				return _logged;
			}
			set
			{
				_logged = value;
			}
		}

		/// <summary>
		/// Flag to indicate the work area it is replicated.
		/// </summary>
		[Column(Name = "entReplicated")]
		public bool IsReplicated
		{
			get
			{
				return _isReplicated;
			}
			set
			{
				_isReplicated = value;
			}
		}

		/// <summary>
		/// Id of the work area replication.
		/// </summary>
		[Column(Name = "guidReplication")]
		public Guid? IdSourceReplication
		{
			get
			{
				return _idSourceReplication;
			}
			set
			{
				_idSourceReplication = value;
			}
		}
				
		/// <summary>
		/// Field for flag that indicates the status of the metadata with respect to the deployment mechanism
		/// </summary>
		[Column(Name = "dplyEnt")]
		public MetadataState DeploymentState
		{
			// The value is stored through the MetadataState enum, so the column holds the enum's
			// underlying number. Renumbering enum members would change how existing rows are read
			// back.
			get
			{
				return _deploymentState;
			}
			set
			{
				_deploymentState = value;
			}
		}
		

		/// <summary>
		/// Field for guid assembly that contain source provider
		/// </summary>
		[Column(Name = "guidSrcProvider")]
		public Guid? IdSourceProvider
		{
			get
			{
				return _idSourceProvider;
			}
			set
			{
				_idSourceProvider = value;
			}
		}

		/// <summary>
		/// Flag that indicates the version of the forms definition
		/// </summary>
		[Column(Name = "formsVersion")]
		public int FormsVersion
		{
			get
			{
				return _formsVersion;
			}
			
			set
			{
				_formsVersion = value;
			}
		}

		/// <summary>
		/// EK source connection for this entity.
		/// 1= default, 0= BDMPrirenor Data Base, other= external DB
		/// </summary>
		[Column(Name = "entEKSrc")]
		public string EKSource
		{
			get
			{
				return _ekSource;
			}

			set
			{
				_ekSource = value;
			}
		}

		/// <summary>
		/// EXTEND = 0 es la default (entidad estándar).
		/// EXTEND = 1 entidad de usuario
		/// </summary>
		[Column(Name = "extend", IsDbGenerated = false, IsPrimaryKey = false)]
		public int? Extend
		{
			// The Extend value also serves as the key of the ExtendEntity association. A non-null
			// value is matched against another entity's Id.
			get
			{
				return _extend;
			}

			set
			{
				_extend = value;
			}
		}

		#endregion Properties 
		
		#region References

		/// <summary>
		/// Work area parent
		/// </summary>
		[Association(ThisKey = "IdParentEntity", OtherKey = "Id")]
		public Entity ParentEntity
		{
			get
			{
				return _parentEntity;
			}

			set
			{
				_parentEntity = value;
			}
		}

		/// <summary>
		/// Reference to the form that defines the custom display form
		/// </summary>
		[Association(ThisKey = "IdDisplayForm", OtherKey = "Id")]
		public Form DisplayForm
		{
			get
			{
				return _displayForm;
			}

			set
			{
				_displayForm = value;
			}
		}

		/// <summary>
		/// Reference to the form that defines the custom edit form
		/// </summary>
		[Association(ThisKey = "IdEditForm", OtherKey = "Id")]
		public Form EditForm
		{
			get
			{
				return _editForm;
			}

			set
			{
				_editForm = value;
			}
		}

		/// <summary>
		/// Reference to the form that defines the custom add form
		/// </summary>
		[Association(ThisKey = "IdAddForm", OtherKey = "Id")]
		public Form AddForm
		{
			get
			{
				return _addForm;
			}

			set
			{
				_addForm = value;
			}
		}

		/// <summary>
		/// Attributes of the entity
		/// </summary>
		[Association( OtherKey = "IdEntity")]
		public List<Attribute> Attributes
		{
			// No ThisKey is given, so LINQ to SQL matches this entity's primary key (Id) against
			// Attribute.IdEntity.
			get
			{
				return _attributes;
			}

			set
			{
				_attributes = value;
			}
		}

		/// <summary>
		/// Work area extend
		/// </summary>
		[Association(ThisKey = "extend", OtherKey = "Id")]
		public Entity ExtendEntity
		{
			// ThisKey names "extend", which must resolve to a member of this class for the
			// association to work. The column-mapped property is Extend.
			get
			{
				return _extendEntity;
			}

			set
			{
				_extendEntity = value;
			}
		}

		#endregion
	}
}
