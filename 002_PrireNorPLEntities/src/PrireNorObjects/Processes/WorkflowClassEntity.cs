using System;

using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
	/// <summary>
	/// Represents the WorkflowClassEntity entity
	/// <para>Only to be used as a base class for inheritance purpose.</para>       
	/// </summary>
	[Table("BAWfClass_Entity", TableContentType.Metadata)]
	public abstract class WorkflowClassEntity  
	{		
		#region Table attributes		

		/// <summary>
		/// Gets or sets the Id for this instance.
		/// </summary>
		[Column("idWfClassEntity", CanBeNull=false)]
		[TypeColumn("Id")]
		public abstract int Id {get; set;}

		/// <summary>
		/// Gets or sets the WfClass for this instance.
		/// </summary>
		[Column("idWfClass", CanBeNull=false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract WorkflowClass WfClass {get; set;}

		/// <summary>
		/// Gets or sets the Ent for this instance.
		/// </summary>
		[Column("idEnt", CanBeNull=false)]
		[ReferenceRelationUsed(true)]
		public abstract Entity Ent {get; set;}

		/// <summary>
		/// Gets or sets the Guid for this instance.
		/// </summary>
		[Column("guidWfClassEntity", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid {get; set;}

		/// <summary>
		/// Gets or sets the DeploymentState for this instance.
		/// </summary>
		[Column("dplyWfClassEntity", CanBeNull=false)]
		public abstract int DeploymentState {get; set;}

		/// <summary>
		/// Gets or sets the Attrib for this instance.
		/// </summary>
		[Column("idAttrib")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute Attrib {get; set;}

		#endregion
	}
}
