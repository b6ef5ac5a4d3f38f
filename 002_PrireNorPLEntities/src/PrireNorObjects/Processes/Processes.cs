namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
	using System;
	using System.IO;
	using PrireNor.PL.PersistenceEngine;
	using PrireNor.PL.PersistenceEngine.Attributes;
	using PrireNor.PL.Entities.PrireNorObjects.Rules;
	using PrireNor.PL.Entities.Validations;
	using PrireNor.PL.Entities.Validations.Advise;
	using PrireNor.PL.Entities.Interfaces;

	/// <summary>
	/// Class representing a ErrorCode.
	/// </summary>
	[Table("BAErrorCode", TableContentType.Metadata)]
	public abstract class ErrorCode
	{
		/// <summary>
		/// Gets or sets a the Id of the entity.
		/// </summary>
		[Column("idErrorCode", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// It is the error code name. It could be an integer code or a text.
		/// </summary>
		[TypeColumn("Name")]
		[Column("ercdName", CanBeNull = false)]
		public abstract String Name { get; set; }

		/// <summary>
		/// It is the error code display name. 
		/// </summary>
		[Column("ercdDisplayName", CanBeNull = false)]
		public abstract String DisplayName { get; set; }

		/// <summary>
		/// Description
		/// </summary>
		[Column("ercdDescription")]
		public abstract String Description { get; set; }

		/// <summary>
		/// Gets or sets a the Guid of the entity.
		/// </summary>
		[Column("guidErrorCode", CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid { get; set; }

		/// <summary>
		/// Deployment state
		/// </summary>
		[Column("dplyErrorCode", CanBeNull = false)]
		public abstract int DeploymentState { get; set; }
	}
}

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
	using System;
	using System.IO;
	using PrireNor.PL.PersistenceEngine;
	using PrireNor.PL.PersistenceEngine.Attributes;
	using PrireNor.PL.Entities.PrireNorObjects.Rules;
	using PrireNor.PL.Entities.Validations;
	using PrireNor.PL.Entities.Validations.Advise;
	using PrireNor.PL.Entities.Interfaces;

	/// <summary>
	/// Class representing a ExceptionTransition.
	/// </summary>
	[Table("ExceptionTransition", TableContentType.Metadata)]
	public abstract class ExceptionTransition
	{
		/// <summary>
		/// Gets or sets a the Id of the entity.
		/// </summary>
		[Column("idExceptionTransition", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Unique name avoided by the system.
		/// </summary>
		[Column("etName", CanBeNull = false)]
		[TypeColumn("Name")]
		public abstract string Name { get; set; }

		/// <summary>
		/// Display name
		/// </summary>
		[Column("etDisplayName")]
		public abstract string DisplayName { get; set; }

		/// <summary>
		/// Description
		/// </summary>
		[Column("etDescription")]
		public abstract string Description { get; set; }

		/// <summary>
		/// This is an exception transition, it will be created when you put an event workitem over main workflow and link the transition with any start event.
		/// </summary>
		[Column("idTaskFrom", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract Task TaskFrom { get; set; }

		/// <summary>
		/// Task which the arc arrives to.
		/// </summary>
		[Column("idTaskTo", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract Task TaskTo { get; set; }

		/// <summary>
		/// Workflow owner. The workflow has a one to many in the BA_ExceptionTransition.
		/// </summary>
		[Column("idWorkflow", CanBeNull = false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract Workflow Workflow { get; set; }

		/// <summary>
		/// This is the default option.
		/// </summary>
		[Column("etDefaultOption")]
		public abstract int? DefaultOption { get; set; }

		/// <summary>
		/// Gets or sets a the Guid of the entity.
		/// </summary>
		[Column("guidExceptionTransition", CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid { get; set; }

		/// <summary>
		/// Deployment State
		/// </summary>
		[Column("dplyExceptionTransition", CanBeNull = false)]
		public abstract int DeploymentState { get; set; }
	}
}

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
	using System;
	using System.IO;
	using PrireNor.PL.PersistenceEngine;
	using PrireNor.PL.PersistenceEngine.Attributes;
	using PrireNor.PL.Entities.PrireNorObjects.Rules;
	using PrireNor.PL.Entities.Validations;
	using PrireNor.PL.Entities.Validations.Advise;
	using PrireNor.PL.Entities.Interfaces;

	/// <summary>
	/// Class representing a ExtendedAttributeValue.
	/// </summary>
	[Table("BAExtAttValue", TableContentType.Metadata)]
	public abstract class ExtendedAttributeValue
	{
		/// <summary>
		/// Gets or sets a the Id of the entity.
		/// </summary>
		[Column("idExtAttValue", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Workflow relation
		/// </summary>
		[Column("idWorkflow", CanBeNull = false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract Workflow Workflow { get; set; }

		/// <summary>
		/// Element identifier for each application element of process 
		/// </summary>
		/// <value>The element identifier.</value>
		[Column("elementId")]
		public abstract Guid? ElementId { get; set; }

		/// <summary>
		/// Extendes the attributte id.
		/// </summary>
		/// <value>The extended attribute identifier.</value>
		[Column("extAttId")]
		public abstract Guid? ExtendedAttributeId { get; set; }

		/// <summary>
		/// Extended attribute value.
		/// </summary>
		/// <value>The extended attribute value.</value>
		[Column("extAttValue")]
		public abstract String Value { get; set; }

		/// <summary>
		/// Extended attribute file content.
		/// </summary>
		[Column("extAttFile")]
		public abstract byte[] File { get; set; }

		/// <summary>
		/// Gets or sets a the Guid of the entity.
		/// </summary>
		[TypeColumn("Guid")]
		[Column("guidBAExtAttValue", CanBeNull = false)]
		public abstract Guid Guid { get; set; }

		/// <summary>
		/// Gets the deployment status.
		/// </summary>
		[Column("dplyBAExtAttValue", CanBeNull = false)]
		public abstract int dplyBAExtAttValue { get; set; }
	}
}

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
	using System;
	using System.IO;
	using PrireNor.PL.PersistenceEngine;
	using PrireNor.PL.PersistenceEngine.Attributes;
	using PrireNor.PL.Entities.PrireNorObjects.Rules;
	using PrireNor.PL.Entities.Validations;
	using PrireNor.PL.Entities.Validations.Advise;
	using PrireNor.PL.Entities.Interfaces;

	/// <summary>
	/// Class representing a Lane.
	/// </summary>
	[Table("FunctionalArea", TableContentType.Metadata)]
	public abstract class Lane
	{
		/// <summary>
		/// Gets or sets a the Id of the entity.
		/// </summary>
		[Column("idFunctionalArea", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// It is the functional area guide name.
		/// </summary>
		[Column("faName")]
		[TypeColumn("Name")]
		public abstract String Name { get; set; }

		/// <summary>
		/// It is the functional area display name.
		/// </summary>
		[Column("faDisplayName")]
		public abstract String DisplayName { get; set; }

		/// <summary>
		/// Description
		/// </summary>
		[Column("faDescription")]
		public abstract String Description { get; set; }

		/// <summary>
		/// Gets or sets a the Guid of the entity.
		/// </summary>
		[Column("guidFunctionalArea", CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid { get; set; }

		/// <summary>
		/// Gets or sets a the Y of the entity.
		/// </summary>
		[Column("DiagramYPos")]
		public abstract Nullable<int> Y { get; set; }

		/// <summary>
		/// Deployment state of the lane.
		/// </summary>
		[Column("dplyFunctionalArea", CanBeNull = false)]
		public abstract int DeploymentState { get; set; }

		/// <summary>
		/// Parent functional area.
		/// </summary>
		[Column("idParentFunctionalArea")]
		[ReferenceRelationUsed(true)]
		public abstract Lane ParentLane { get; set; }
	}
}

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
	using System;
	using System.IO;
	using PrireNor.PL.PersistenceEngine;
	using PrireNor.PL.PersistenceEngine.Attributes;
	using PrireNor.PL.Entities.PrireNorObjects.Rules;
	using PrireNor.PL.Entities.Validations;
	using PrireNor.PL.Entities.Validations.Advise;
	using PrireNor.PL.Entities.Interfaces;

	/// <summary>
	/// Class representing a LanePosition.
	/// </summary>
	[Table("FunctionalAreaPosition", TableContentType.Metadata)]
	public abstract class LanePosition
	{
		/// <summary>
		/// Gets or sets a the Id of the entity.
		/// </summary>
		[Column("idFunctionalAreaPosition", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Functional area
		/// </summary>
		[Column("idFunctionalArea", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract Lane Lane { get; set; }

		/// <summary>
		/// Workflow owner
		/// </summary>
		[Column("idWorkflow", CanBeNull = false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract Workflow Workflow { get; set; }

		/// <summary>
		/// Position where the lane is.
		/// </summary>
		[Column("DiagramYPos", CanBeNull = false)]
		public abstract int Y { get; set; }

		/// <summary>
		/// Gets or sets a the Guid of the entity.
		/// </summary>
		[TypeColumn("Guid")]
		[Column("guidFunctionalAreaPosition", CanBeNull = false)]
		public abstract Guid Guid { get; set; }

		/// <summary>
		/// Deployment State.
		/// </summary>
		[Column("dplyFunctionalAreaPosition", CanBeNull = false)]
		public abstract int DeploymentState { get; set; }
	}
}
