using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
	/// <summary>
	/// Represents the WorkflowConfiguration entity
	/// <para>Only to be used as a base class for inheritance purpose.</para> 
	/// </summary>
	[Table("WfConfig", TableContentType.Metadata)]
	public abstract class WorkflowConfiguration  
	{		
		/// <summary>
		/// Gets or sets the Id for this instance.
		/// </summary>        
		[TypeColumn("Id")]
		[Column("idWfConfig", CanBeNull=false)]
		public abstract int Id {get; set;}

		/// <summary>
		/// Gets or sets the EnableTaskLogging for this instance.
		/// </summary>
		[Column("enableTaskLogging", CanBeNull=false)]
		public abstract bool EnableTaskLogging {get; set;}

		/// <summary>
		/// Gets or sets the EnablePropertyLogging for this instance.
		/// </summary>
		[Column("enablePropertyLogging", CanBeNull=false)]
		public abstract bool EnablePropertyLogging {get; set;}

		/// <summary>
		/// Gets or sets the EnableAlarms for this instance.
		/// </summary>
		[Column("enableAlarms", CanBeNull=false)]
		public abstract bool EnableAlarms { get; set; }

		/// <summary>
		/// Gets or sets the EnableNotifications for this instance.
		/// </summary>
		[Column("enableNotifications", CanBeNull=false)]
		public abstract bool EnableNotifications { get; set; }

		/// <summary>
		/// Gets or sets the WorkflowClass for this instance.
		/// </summary>
		[Column("idWfClass", CanBeNull=false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract WorkflowClass WorkflowClass {get; set;}

		/// <summary>
		/// Gets or sets the Guid for this instance.
		/// </summary>
		[Column("guidWfConfig", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid {get; set;}

		/// <summary>
		/// Gets or sets the DeploymentState for this instance.
		/// </summary>
		[Column("dplyWfConfig", CanBeNull=false)]
		public abstract int DeploymentState {get; set;}
	}
}
