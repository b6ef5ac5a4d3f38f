/*
 * Maps the RenderValidation table: child rows of Render, each pairing a non-null expression with a
 * non-null message.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
	/// <summary>
	/// Entity definition for RenderValidation table
	/// </summary>
	[Table("RenderValidation", TableContentType.Data)]
	public abstract class RenderValidation
	{		
	
		#region Atributtes	

		[Column("idRenderValidation", CanBeNull=false)]
		[TypeColumn("Id")]
		public abstract int Id
		{
			get;
			set;
		}
		
		[Column("idRender", CanBeNull=false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract Render Render
		{
			get;
			set;
		}
		
		[Column("rdrValDescription")]
		
		public abstract string Description
		{
			get;
			set;
		}
		
		[Column("rdrValExpression", CanBeNull=false)]
		
		public abstract string Expression
		{
			get;
			set;
		}
		
		[Column("rdrValMessage", CanBeNull=false)]
		
		public abstract string Message
		{
			get;
			set;
		}
		
		[Column("guidRenderValidation", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid
		{
			get;
			set;
		}
		
		/// <summary>
		/// The only bool column among these entities: a non-null flag saying whether the validation
		/// is a server one.
		/// </summary>
		[Column("rdrIsServerValidation", CanBeNull=false)]
		public abstract bool IsServerValidation
		{
			get;
			set;
		}
		
		[Column("dplyRenderValidation", CanBeNull=false)]
		public abstract int DeploymentState
		{
			get;
			set;
		}

		#endregion

	}

}
