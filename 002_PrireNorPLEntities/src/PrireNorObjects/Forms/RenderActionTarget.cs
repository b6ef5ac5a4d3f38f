/*
 * Maps one target of a RenderAction, held in the RenderActionTarget table. Each target stores an
 * optional path, an optional group number and a non-null command. It is owned by its action
 * through the non-null idRenderAction column.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
	/// <summary>
	/// Entity definition for RenderActionTarget table
	/// </summary>
	[Table("RenderActionTarget", TableContentType.Data)]
	public abstract class RenderActionTarget
	{		
	
		#region Atributtes	

		[Column("idRenderActionTarget", CanBeNull=false)]
		[TypeColumn("Id")]
		public abstract int Id
		{
			get;
			set;
		}
		
		[Column("idRenderAction", CanBeNull=false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract RenderAction RenderAction
		{
			get;
			set;
		}
		
		[Column("rdrActTgtPath")]
		
		public abstract string Target
		{
			get;
			set;
		}
		
		/// <summary>
		/// A nullable plain int column, not a reference to RenderGroup or any other entity, so
		/// nothing here checks it against another table.
		/// </summary>
		[Column("idGroup")]
		public abstract int? Group
		{
			get;
			set;
		}
		
		[Column("rdrActTgtCommand", CanBeNull=false)]
		
		public abstract string Command
		{
			get;
			set;
		}
		
		[Column("guidRenderActionTarget", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid
		{
			get;
			set;
		}
		
		[Column("dplyRenderActionTarget", CanBeNull=false)]
		public abstract int DeploymentState
		{
			get;
			set;
		}

		#endregion

	}

}
