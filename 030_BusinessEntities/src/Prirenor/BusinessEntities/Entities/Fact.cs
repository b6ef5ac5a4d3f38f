using System;
using System.Data.Linq.Mapping;
using Prirenor.BusinessEntities.Forms;


namespace Prirenor.BusinessEntities.Entities
{
	/// <summary>
	/// This business entity defines the fact (Mapping Table) .
	/// </summary>
	[Table(Name = "FACT")]
	public class Fact
	{
		#region Fields 

		/// <summary>
		/// Primary Key ID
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
		/// Field for FactRelationType
		/// </summary>
		private FactRelationType _factRelationType;
		/// <summary>
		/// Field source of fact relation
		/// </summary>
		private string _source;
		/// <summary>
		/// Field for IdLeftEntity
		/// </summary>
		private int _idLeftEntity;
		/// <summary>
		/// Field for source entity
		/// </summary>
		private int _idRightEntity;
		/// <summary>
		/// Field for external identifier
		/// </summary>
		private Guid _guid;
		/// <summary>
		/// Field for fact relation indicates logging
		/// </summary>
		private bool _logged;
		/// <summary>
		/// Field for bidirectional
		/// </summary>
		private bool _bidirectional;
		/// <summary>
		/// Field for fact relation
		/// </summary>
		private int? _idParentRelation;
		/// <summary>
		/// Field for relations order display
		/// </summary>
		private int? _displayOrder;
		/// <summary>
		/// Field that indicates if this relation must be displayed in forms (applies only for 1xN fact relations and read only mode forms)
		/// </summary>
		private bool _isShow;

		/// <summary>
		/// Field for flag that indicates the status of the metadata with respect to the deployment mechanism
		/// </summary>
		private MetadataState _deploymentState;

		/// <summary>
		/// Right Entity reference 
		/// </summary>
		private Entity _rightEntity;
		/// <summary>
		/// Left Entity reference 
		/// </summary>
		private Entity _leftEntity;


		#endregion Fields 

		#region Properties 

		/// <summary>
		/// Primary Key ID
		/// </summary>
		[Column(Name = "idFact", IsDbGenerated = true, IsPrimaryKey = true)]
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

		/// <summary>
		/// Name Fact
		/// </summary>
		[Column(Name = "factName", CanBeNull = false)]
		public string Name
		{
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
		/// DisplayName Fact
		/// </summary>
		[Column(Name = "factDisplayName", CanBeNull = false)]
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
		/// The relation type is stored as the enum's underlying number in idFactRelationType.
		/// Changing the enum values reinterprets existing rows.
		/// </summary>
		[Column(Name = "idFactRelationType")]
		public FactRelationType FactRelationType
		{
			get
			{
				return _factRelationType;
			}
			set
			{
				_factRelationType = value;
			}
		}

		/// <summary>
		/// Field of source for fact relation
		/// </summary>
		[Column(Name = "factSrc")]
		public string Source
		{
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
		/// This holds the Id of the left entity and is the key of the LeftEntity association. It is
		/// not nullable, so every fact needs a left entity.
		/// </summary>
		[Column(Name = "idLeftEntity")]
		public int IdLeftEntity
		{
			get
			{
				return _idLeftEntity;
			}
			set
			{
				_idLeftEntity = value;
			}
		}

		/// <summary>
		/// This holds the Id of the right entity and is the key of the RightEntity association. It
		/// is not nullable, so every fact needs a right entity.
		/// </summary>
		[Column(Name = "idRightEntity")]
		public int IdRightEntity
		{
			get
			{
				return _idRightEntity;
			}
			set
			{
				_idRightEntity = value;
			}
		}

		/// <summary>
		/// Guid External Id 
		/// </summary>
		[Column(Name = "guidFact")]
		public Guid GuidFact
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
		/// The column factLogged is stored as a bool here, while Entity keeps its own logging flag
		/// as an int.
		/// </summary>
		[Column(Name = "factLogged")]
		public bool Logged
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
		/// This flag is stored only. Nothing in this class reads it to create a reverse relation.
		/// </summary>
		[Column(Name = "bidirectional")]
		public bool Bidirectional
		{
			get
			{
				return _bidirectional;
			}
			set
			{
				_bidirectional = value;
			}
		}

		/// <summary>
		/// Field for relation of fact
		/// </summary>
		[Column(Name = "idParentRelation")]
		public int? IdParentRelation
		{
			get
			{
				return _idParentRelation;
			}
			set
			{
				_idParentRelation = value;
			}
		}

		/// <summary>
		/// Field for order of relations
		/// </summary>
		[Column(Name = "factDisplayOrder")]
		public int? DisplayOrder
		{
			get
			{
				return _displayOrder;
			}
			set
			{
				_displayOrder = value;
			}
		}

		/// <summary>
		/// Field for flag thats indicates the status of the metadata with respect to the deployment mechanism
		/// </summary>
		[Column(Name = "dplyFact")]
		public MetadataState DeploymentState
		{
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
		/// Field that indicates if this relation must be displayed in forms (applies only for 1xN fact relations and read only mode forms)
		/// </summary>
		[Column(Name = "isVisible")]
		public bool IsShow
		{
			get
			{
				return _isShow;
			}
			set
			{
				_isShow = value;
			}
		}

		#endregion Properties 

		#region References

		/// <summary>
		/// Right Entity reference 
		/// </summary>
		[Association(ThisKey = "IdRightEntity", OtherKey = "Id")]
		public Entity RightEntity
		{
			// The reference is resolved through IdRightEntity. Assigning it does not change
			// IdRightEntity.
			get
			{
				return _rightEntity;
			}

			set
			{
				_rightEntity = value;
			}
		}

		/// <summary>
		/// Left Entity reference 
		/// </summary>
		[Association(ThisKey = "IdLeftEntity", OtherKey = "Id")]
		public Entity LeftEntity
		{
			get
			{
				return _leftEntity;
			}
			set
			{
				_leftEntity = value;
			}
		}

		#endregion
				
		#region Constructor

		/// <summary>
		/// Default Constructor
		/// </summary>
		public Fact()
		{
		}

		#endregion Constructor 
	}
}
