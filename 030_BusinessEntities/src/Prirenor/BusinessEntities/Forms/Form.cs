using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Prirenor.BusinessEntities.Processes;

namespace Prirenor.BusinessEntities.Forms {
	/// <summary>
	/// This Entity represent a Form object.
	/// </summary>
	[Table(Name="FORM")]
	public class Form {

		#region "Attributes"

		private int _id;
		private string _displayName;
		private string _description;
		private string _helpText;
		private string _javaScript;
		private Guid _guid;
		private bool? _isWizard;
		private bool? _needUserConfirmation;
		private string _version;
		private int _idFormClass;
		private bool _isAdministrable;
		private bool _isReusable;
		private bool _searchAllUsers;
		private bool _isQueryForm;
		/// <summary>
		/// Persisted by the enum's underlying value, so renumbering MetadataState changes the
		/// meaning of stored forms.
		/// </summary>
		private MetadataState _deploymentState;
		/// <summary>
		/// Not created up front, so Renders is null until LINQ to SQL loads the association or a
		/// caller assigns a list.
		/// </summary>
		private List<Render> _renders;
		private FormClass _formClass;
		private Task _relatedTask;
		private int? _idFormParentVersion;
		private int? _idScopeDefinition;

		#endregion "Attributes"

		/// <summary>
		/// Unique identifier
		/// </summary>
		[Column(Name="idForm", Storage="_id", IsPrimaryKey=true, IsDbGenerated = true)]
		public int Id
		{
			// The database assigns this key on insert, so new forms carry 0 until SubmitChanges.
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
		/// Name of form
		/// </summary>
		[Column(Name="frmDisplayName", Storage="_displayName", CanBeNull=false)]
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
		/// Description of form
		/// </summary>
		[Column(Name="frmDescription", Storage="_description")]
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
		/// Helper text to be displayed on the activity
		/// </summary>
		[Column(Name="frmHelpText", Storage="_helpText")]
		public string HelpText
		{
			get
			{
				return _helpText;
			}
			set
			{
				_helpText = value;
			}
		}

		/// <summary>
		/// JavaScript code
		/// </summary>
		[Column(Name="frmJS", Storage="_javaScript")]
		public string JavaScript
		{
			get
			{
				return _javaScript;
			}
			set
			{
				_javaScript = value;
			}
		}

		/// <summary>
		/// Unique identifier
		/// </summary>
		[Column(Name="guidForm", Storage="_guid")]
		public Guid Guid
		{
			get
			{
				return _guid;
			}
			set
			{
				// Not the primary key; Id is, so the guid does not identify the row to LINQ to
				// SQL.
				_guid = value;
			}
		}

		/// <summary>
		/// Defines if Form is a Wizard
		/// </summary>
		[Column(Storage="_isWizard")]
		public bool? IsWizard
		{
			// No column name is given, so it maps to a column named IsWizard. Renaming the
			// property changes the column it targets.
			get
			{
				return _isWizard;
			}
			set
			{
				_isWizard = value;
			}
		}

		/// <summary>
		/// Defines if form needs user confirmation upon exit
		/// </summary>
		[Column(Name="frmPromptUsrConf", Storage="_needUserConfirmation")]
		public bool? NeedUserConfirmation
		{
			// Nullable, so a form may carry no setting at all rather than false.
			get
			{
				return _needUserConfirmation;
			}
			set
			{
				_needUserConfirmation = value;
			}
		}

		/// <summary>
		/// Version
		/// </summary>
		[Column(Name="frmVersion", Storage="_version")]
		public string Version
		{
			// Stored as free text, so versions compare as strings, not numbers.
			get
			{
				return _version;
			}
			set
			{
				_version = value;
			}
		}

		/// <summary>
		/// Unique identifier of form class
		/// </summary>
		[Column(Name="idFormClass", Storage="_idFormClass")]
		public int IdFormClass
		{
			get
			{
				return _idFormClass;
			}
			set
			{
				_idFormClass = value;
			}
		}

		/// <summary>
		/// Defines if form is visible in the administrator
		/// </summary>
		[Column(Storage="_isAdministrable")]
		public bool IsAdministrable
		{
			// No column name is given, so this and IsReusable map to columns named after the
			// properties themselves.
			get
			{
				return _isAdministrable;
			}
			set
			{
				_isAdministrable = value;
			}
		}

		/// <summary>
		/// Defines if form is reusable
		/// </summary>
		[Column(Storage="_isReusable")]
		public bool IsReusable
		{
			get
			{
				return _isReusable;
			}
			set
			{
				_isReusable = value;
			}
		}

		/// <summary>
		/// Defines if search form is based on events the logged user is assigned or the person user logged in
		/// </summary>
		[Column(Name="qfSearchAllUsers", Storage="_searchAllUsers")]
		public bool SearchAllUsers
		{
			// When true, the search is based on events for all users rather than only the
			// logged-in user's.
			get
			{
				return _searchAllUsers;
			}
			set
			{
				_searchAllUsers = value;
			}
		}

		/// <summary>
		/// Defines if form is a query form
		/// </summary>
		[Column(Name="isQueryForm", Storage="_isQueryForm")]
		public bool IsQueryForm
		{
			get
			{
				return _isQueryForm;
			}
			set
			{
				_isQueryForm = value;
			}
		}

		/// <summary>
		/// State of form
		/// </summary>
		[Column(Name="dplyForm", Storage="_deploymentState")]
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
		/// Parent form version
		/// </summary>
		[Column(Name="idFormParentVersion", Storage="_idFormParentVersion")]
		public int? IdFormParentVersion
		{
			// Nullable; null means the form does not point to a parent version.
			get
			{
				return _idFormParentVersion;
			}
			set
			{
				_idFormParentVersion = value;
			}
		}

		/// <summary>
		/// Scope guid
		/// </summary>
		[Column(Name="guidScopeDef")]
		public Guid? GuidScopeDefinition { get; set; }
		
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
		/// Renders of form
		/// </summary>
		[Association(OtherKey = "IdForm", Storage = "_renders")]
		public List<Render> Renders {
			// Matched through the Render.IdForm member by name, so that member must exist under
			// exactly this name.
			get {
				return _renders;
			}
			set {
				_renders = value;
			}
		}

		/// <summary>
		/// Form class
		/// </summary>
		[Association(Storage="_formClass", ThisKey="IdFormClass", OtherKey="Id")]
		public FormClass FormClass
		{
			// Joined through IdFormClass to FormClass.Id.
			get
			{
				return _formClass;
			}
			set
			{
				_formClass = value;
			}
		}

		/// <summary>
		/// Related task
		/// </summary>
		[Association(OtherKey="idForm", Storage="_relatedTask")]
		public Task RelatedTask
		{
			// The OtherKey is the lower-case member "idForm" on Task; the name must match that
			// member exactly.
			get
			{
				return _relatedTask;
			}
			set
			{
				_relatedTask = value;
			}
		}
	}
}
