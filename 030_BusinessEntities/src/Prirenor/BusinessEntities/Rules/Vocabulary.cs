/*
 * Maps a row of BAVOCABULARY, which ties a vocabulary to optional scopes: an application, a
 * workflow class, an owning application and a workflow, each held as a nullable key. Every key has
 * an association that LINQ to SQL resolves against the related table's Id. Two of them,
 * Application and ApplicationOwner, both point at the Application type through different columns.
 * Apart from those keys, the row carries only a GUID and a deployment state.
 */
using System;
using System.Data.Linq.Mapping;
using Prirenor.BusinessEntities.Processes;

namespace Prirenor.BusinessEntities.Rules
{
	[Table(Name = "BAVOCABULARY")]
	public class Vocabulary
	{
		private int _id;

		/// <summary>
		/// Nullable here, while Policy.IdApplication is a plain int, so a vocabulary need not be
		/// tied to any application.
		/// </summary>
		private int? _idApplication;

		private int? _idWorkflowClass;

		private int? _idApplicationOwner;

		private int? _idWorkflow;

		private MetadataState _deploymentState;

		private Application _application;

		private WorkflowClass _workflowClass;

		private Guid _guid;

		private Application _applicationOwner;

		private Workflow _workflow;

		[Column(Name = "idBaVocabulary", IsDbGenerated = true, IsPrimaryKey = true)]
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

		[Column(Name = "idApplication")]
		public int? IdApplication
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
		/// Uses the same idWFClass column name as Policy, and is nullable there too.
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

		[Column(Name = "guidBAVocabulary")]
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

		[Column(Name = "dplyBAVocabulary")]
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

		/// <summary>
		/// A second association to Application, keyed on IdApplicationOwner instead of
		/// IdApplication; the two keys can name different applications, and either one can be null.
		/// </summary>
		[Association(ThisKey = "IdApplicationOwner", OtherKey = "Id")]
		public Application ApplicationOwner
		{
			get
			{
				return this._applicationOwner;
			}
			set
			{
				this._applicationOwner = value;
			}
		}

		/// <summary>
		/// Resolves IdWorkflow; when that key is null, there is no workflow to load.
		/// </summary>
		[Association(ThisKey = "IdWorkflow", OtherKey = "Id")]
		public Workflow Workflow
		{
			get
			{
				return this._workflow;
			}
			set
			{
				this._workflow = value;
			}
		}
	}
}
