/*
 * Maps one row of the BAPOLICY table through LINQ to SQL attributes. Scalar columns hold the
 * policy's name, description and deployment state, plus the numeric keys of its application,
 * workflow class, documentation, owning application and workflow. Associations join IdApplication,
 * IdWorkflowClass and IdPolicyDocumentation to the Id of the related record, and Versions gathers
 * the PolicyVersion rows whose IdPolicy matches this Id. The only computed behaviour is that
 * Versions creates an empty list on first read; every other member is plain storage.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using Prirenor.BusinessEntities.Processes;

namespace Prirenor.BusinessEntities.Rules
{
	[Table(Name = "BAPOLICY")]
	public class Policy
	{
		private int _id;

		private string _name;

		private string _displayName;

		private int _idApplication;

		private int? _idWorkflowClass;

		private Guid _guid;

		private MetadataState _deploymentState;

		private string _description;

		private int? _idPolicyDocumentation;

		private int? _idApplicationOwner;

		private int? _idWorkflow;

		private Application _application;

		private WorkflowClass _workflowClass;

		private PolicyDocumentation _policyDocumentation;

		private List<PolicyVersion> _versions;

		/// <summary>
		/// Filled by the database on insert, so a new, unsaved Policy holds the default 0 unless
		/// assigned; PolicyVersion.IdPolicy refers to this value.
		/// </summary>
		[Column(Name = "idBAPolicy", IsDbGenerated = true, IsPrimaryKey = true)]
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

		/// <summary>
		/// The setter itself accepts null; the non-null rule is only declared on the column
		/// mapping.
		/// </summary>
		[Column(Name = "policyName", CanBeNull = false)]
		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this._name = value;
			}
		}

		[Column(Name = "policyDisplayName")]
		public string DisplayName
		{
			get
			{
				return this._displayName;
			}
			set
			{
				this._displayName = value;
			}
		}

		/// <summary>
		/// A plain int, so every policy carries an application key, defaulting to 0 when
		/// unassigned; compare the nullable Vocabulary.IdApplication.
		/// </summary>
		[Column(Name = "idApplication")]
		public int IdApplication
		{
			get
			{
				return this._idApplication;
			}
			set
			{
				this._idApplication = value;
			}
		}

		/// <summary>
		/// Nullable, so a policy need not belong to a workflow class; when it is null, the
		/// WorkflowClass association has no key to join on.
		/// </summary>
		[Column(Name = "idWFClass")]
		public int? IdWorkflowClass
		{
			get
			{
				return this._idWorkflowClass;
			}
			set
			{
				this._idWorkflowClass = value;
			}
		}

		[Column(Name = "guidBAPolicy")]
		public Guid Guid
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

		[Column(Name = "dplyBAPolicy")]
		public MetadataState DeploymentState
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

		[Column(Name = "policyDescription")]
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

		[Column(Name = "idBAPDocumentation")]
		public int? IdPolicyDocumentation
		{
			get
			{
				return this._idPolicyDocumentation;
			}
			set
			{
				this._idPolicyDocumentation = value;
			}
		}

		/// <summary>
		/// No association is declared for this key, unlike IdApplication, so only the raw id is
		/// available from a Policy.
		/// </summary>
		[Column(Name = "idApplicationOwner")]
		public int? IdApplicationOwner
		{
			get
			{
				return this._idApplicationOwner;
			}
			set
			{
				this._idApplicationOwner = value;
			}
		}

		[Column(Name = "idWorkflow")]
		public int? IdWorkflow
		{
			get
			{
				return this._idWorkflow;
			}
			set
			{
				this._idWorkflow = value;
			}
		}

		[Association(ThisKey = "IdApplication", OtherKey = "Id")]
		public Application Application
		{
			get
			{
				return this._application;
			}
			set
			{
				this._application = value;
			}
		}

		[Association(ThisKey = "IdWorkflowClass", OtherKey = "Id")]
		public WorkflowClass WorkflowClass
		{
			get
			{
				return this._workflowClass;
			}
			set
			{
				this._workflowClass = value;
			}
		}

		[Association(ThisKey = "IdPolicyDocumentation", OtherKey = "Id")]
		public PolicyDocumentation PolicyDocumentation
		{
			get
			{
				return this._policyDocumentation;
			}
			set
			{
				this._policyDocumentation = value;
			}
		}

		/// <summary>
		/// Only OtherKey is given, so LINQ to SQL matches PolicyVersion.IdPolicy against this
		/// entity's primary key, Id.
		/// </summary>
		[Association(OtherKey = "IdPolicy")]
		public List<PolicyVersion> Versions
		{
			get
			{
				// Creates an empty list on demand so callers can add versions without a null
				// check; assigning null through the setter is undone on the next read, which
				// returns a fresh empty list.
				if (this._versions == null)
				{
					this._versions = new List<PolicyVersion>();
				}
				return this._versions;
			}
			set
			{
				this._versions = value;
			}
		}
	}
}
