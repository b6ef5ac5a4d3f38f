/*
 * Maps one row of the BAVOCABULARY table for LINQ to SQL. Four nullable key columns tie the row to
 * an application, a workflow class, an owning application and a workflow, and four association
 * properties expose those rows as objects. Each key and its object live in separate fields, and
 * neither setter touches the other. Changing a link through one side therefore leaves the other
 * side holding the old value.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using PrireNor.BusinessEntities.Processes;
using PrireNor.BusinessEntities.Rules;
using Application = Prirenor.BusinessEntities.Processes.Application;

namespace PrireNor.BusinessEntities.Rules
{
	[Table(Name = "BAVOCABULARY")]
	public class Vocabulary
	{
		#region Private Attributes

		private int _id;
		private int? _idApplication;
		private int? _idWorkflowClass;
		private int? _idApplicationOwner;
		private int? _idWorkflow;
		private MetadataDeploymentState _deploymentState;
		private Application _application;
		private WorkflowClass _workflowClass;
		private Guid _guid;
		private Application _applicationOwner;
		private Workflow _workflow;

		#endregion

		#region Public Properties

		/// <summary>
		/// The database generates this value on insert. A value assigned here before the insert is
		/// not what gets stored; the generated one is read back afterwards.
		/// </summary>
		[Column(Name = "idBaVocabulary", IsDbGenerated = true, IsPrimaryKey = true)]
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
		/// A null value stores a database NULL and means no application is linked. The Application
		/// association below resolves through this key.
		/// </summary>
		[Column(Name = "idApplication")]
		public int? IdApplication
		{
			get
			{
				return _idApplication;
			}
			set
			{
				_idApplication = value;
			}
		}
		[Column(Name = "idWFClass")]
		public int? IdWorkflowClass
		{
			get
			{
				return _idWorkflowClass;
			}
			set
			{
				_idWorkflowClass = value;
			}
		}

		[Column(Name = "guidBAVocabulary")]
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

		[Column(Name = "dplyBAVocabulary")]
		public MetadataDeploymentState DeploymentState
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

		[Column(Name = "idApplicationOwner")]
		public int? IdApplicationOwner
		{
			get
			{
				return _idApplicationOwner;
			}
			set
			{
				_idApplicationOwner = value;
			}
		}

		[Column(Name = "idWorkflow")]
		public int? IdWorkflow
		{
			get
			{
				return _idWorkflow;
			}
			set
			{
				_idWorkflow = value;
			}
		}

		/// <summary>
		/// Application and ApplicationOwner both reach the Application table, but through different
		/// keys. The same row can therefore appear under either property, or under both.
		/// </summary>
		[Association(ThisKey = "IdApplication", OtherKey = "Id")]
		public Application Application
		{
			get
			{
				return _application;
			}
			set
			{
				_application = value;
			}
		}

		[Association(ThisKey = "IdWorkflowClass", OtherKey = "Id")]
		public WorkflowClass WorkflowClass
		{
			get
			{
				return _workflowClass;
			}
			set
			{
				_workflowClass = value;
			}
		}

		[Association(ThisKey = "IdApplicationOwner", OtherKey = "Id")]
		public Application ApplicationOwner
		{
			get
			{
				return _applicationOwner;
			}
			set
			{
				_applicationOwner = value;
			}
		}

		[Association(ThisKey = "IdWorkflow", OtherKey = "Id")]
		public Workflow Workflow
		{
			get
			{
				return _workflow;
			}
			set
			{
				_workflow = value;
			}
		}

		#endregion

	}
}
