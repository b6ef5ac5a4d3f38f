/*
 * Maps the RenderBehaviour table, child rows of Render held in Render.RenderBehaviourList and
 * linked back through the non-null idRender column.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
	/// <summary>
	/// Entity definition for RenderBehaviour table
	/// </summary>
	[Table("RenderBehaviour", TableContentType.Data)]
	public abstract class RenderBehaviour
	{		
	
		#region Atributtes	

		[Column("idRenderBehaviour", CanBeNull=false)]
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
		
		[Column("rdrBvrDescription")]
		
		public abstract string Description
		{
			get;
			set;
		}
		
		/// <summary>
		/// Expression and Command are both non-null; unlike RenderAction, a behaviour carries its
		/// command directly instead of through a list of targets.
		/// </summary>
		[Column("rdrBvrExpression", CanBeNull=false)]
		
		public abstract string Expression
		{
			get;
			set;
		}
		
		[Column("rdrBvrCommand", CanBeNull=false)]
		
		public abstract string Command
		{
			get;
			set;
		}
		
		[Column("guidRenderBehaviour", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid
		{
			get;
			set;
		}
		
		/// <summary>
		/// Non-null int, stored the same way as RenderAction.ResetAppearance.
		/// </summary>
		[Column("rdrBvrResetAppearance", CanBeNull=false)]
		public abstract int ResetAppearance
		{
			get;
			set;
		}
		
		[Column("dplyRenderBehaviour", CanBeNull=false)]
		public abstract int DeploymentState
		{
			get;
			set;
		}

		#endregion

	}

}
