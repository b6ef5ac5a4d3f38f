using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
	/// <summary>
	/// Represents the TransitionPoint entity
	/// <para>Only to be used as a base class for inheritance purpose.</para>       
	/// </summary>
	[Table("TransitionDiagram", TableContentType.Metadata)]
	public abstract class TransitionPoint  
	{		
		
		/// <summary>
		/// Gets or sets the Id for this instance.
		/// </summary>
		[Column("idTransitionDiagram", CanBeNull=false)]
		[TypeColumn("Id")]	
		public abstract int Id {get; set;}
		

		/// <summary>
		/// Gets or sets the Transition for this instance.
		/// </summary>        
		[CompositionMultipleRelationOwner(true)]
		[Column("idTransition", CanBeNull=false)]
		public abstract Transition Transition {get; set;}

		/// <summary>
		/// Gets or sets the X for this instance.
		/// </summary>
		[Column("DiagramXPos", CanBeNull=false)]
		public abstract int X {get; set;}

		/// <summary>
		/// Gets or sets the Y for this instance.
		/// </summary>
		[Column("DiagramYPos", CanBeNull=false)]
		public abstract int Y {get; set;}

		/// <summary>
		/// Gets or sets the Order for this instance.
		/// </summary>
		[Column("DiagramOrder", CanBeNull=false)]
		public abstract int Order {get; set;}

		/// <summary>
		/// Gets or sets the Guid for this instance.
		/// </summary>
		[Column("guidTransitionDiagram", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid {get; set;}	

		/// <summary>
		/// Gets or sets the DeploymentState for this instance.
		/// </summary>
		[Column("dplyTransitionDiagram", CanBeNull=false)]
		public abstract int DeploymentState {get; set;}				

	}	
}
