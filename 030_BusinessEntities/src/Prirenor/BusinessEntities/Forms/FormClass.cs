using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Forms {
	/// <summary>
	/// This Entity represent a FormClass object, used to classificate forms.
	/// </summary>
	[Table(Name="FORMCLASS")]
	public class FormClass {

		#region "Attributes"

		private int _id;
		private string _name;
		private Guid _guid;
		private int? _idEntity;
		private int? _idScopeDefinition;
		private bool _isScopeForm;
		private MetadataState _deploymentState;

		#endregion "Attributes"

		/// <summary>
		/// Unique identifier
		/// </summary>
		[Column(Name="idFormClass", Storage="_id", IsPrimaryKey=true, IsDbGenerated = true)]
		public int Id
		{
			// The database assigns this key on insert.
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
		/// Form class name
		/// </summary>
		[Column(Name="frmClsName", Storage="_name", DbType="NVarChar(26)", CanBeNull=false)]
		public string Name
		{
			// The column is NVarChar(26), so names longer than 26 characters fail when saved.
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
		/// Unique identifier
		/// </summary>
		[Column(Name="guidFormClass", Storage="_guid")]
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
		/// Entity idform
		/// </summary>
		[Column(Name="idEnt", Storage="_idEntity")]
		public int? IdEntity
		{
			// Nullable, so a form class may be linked to no entity.
			get
			{
				return _idEntity;
			}
			set
			{
				_idEntity = value;
			}
		}

		/// <summary>
		/// Scope idform
		/// </summary>
		[Column(Name="idScopeDef", Storage="_idScopeDefinition")]
		public int? IdScopeDefinition
		{
			get
			{
				return _idScopeDefinition;
			}
			set
			{
				_idScopeDefinition = value;
			}
		}

		/// <summary>
		/// Scope guid
		/// </summary>
		[Column(Name="guidScopeDef")]
		public Guid? GuidScopeDefinition { get; set; }
		
		/// <summary>
		/// Defines if form class is a Scope form
		/// </summary>
		[Column(Name="isScopeForm", Storage="_isScopeForm")]
		public bool IsScopeForm
		{
			// A plain bool, so a class that is not a scope form reads false.
			get
			{
				return _isScopeForm;
			}
			set
			{
				_isScopeForm = value;
			}
		}

		/// <summary>
		/// State of deployment
		/// </summary>
		[Column(Name="dplyFormClass", Storage="_deploymentState")]
		public MetadataState DeploymentState
		{
			// Persisted by the enum's underlying value, as in Form.DeploymentState.
			get
			{
				return _deploymentState;
			}
			set
			{
				_deploymentState = value;
			}
		}
	}
}
