using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
	/// <summary>
	/// Represents the TransitionCondition entity
	/// <para>Only to be used as a base class for inheritance purpose.</para>
	/// </summary>
	[Table("TransitionCondition", TableContentType.Metadata)]
	public abstract class TransitionCondition  
	{		
		
		/// <summary>
		/// Gets or sets the Id for this instance.
		/// </summary>        
		[TypeColumn("Id")]
		[Column("idTransitionCondition", CanBeNull=false)]
		public abstract int Id {get; set;}


		/// <summary>
		/// Gets or sets the Task for this instance.
		/// </summary>        
		[Column("idTask", CanBeNull=false)]
		[ReferenceRelationUsed(true)]
		public abstract Task Task {get; set;}
		/// <summary>
		/// Gets or sets the Transition for this instance.
		/// </summary>        
		[Column("idTransition", CanBeNull=false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract Transition Transition {get; set;}
		/// <summary>
		/// Gets or sets the Rule for this instance.
		/// </summary>        
		[Column("idRule")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Rules.Rule Rule {get; set;}


		/// <summary>
		/// Gets or sets the Name for this instance.
		/// </summary>
		[TypeColumn("Name")]
		[Column("tcName", CanBeNull=false)]
		public abstract string Name {get; set;}

		/// <summary>
		/// Gets or sets the DisplayName for this instance.
		/// </summary>
		[Column("tcDisplayName")]
		public abstract string DisplayName {get; set;}

		/// <summary>
		/// Gets or sets the IsElse for this instance.
		/// </summary>
		[Column("isElse", CanBeNull=false)]
		public abstract bool IsElse {get; set;}

		/// <summary>
		/// Gets or sets the Guid for this instance.
		/// </summary>
		[TypeColumn("Guid")]
		[Column("guidTransitionCondition", CanBeNull=false)]
		public abstract Guid Guid {get; set;}

		/// <summary>
		/// Gets or sets the DeploymentState for this instance.
		/// </summary>
		[Column("dplyTransitionCondition", CanBeNull=false)]
		public abstract int DeploymentState {get; set;}				

	}
}
