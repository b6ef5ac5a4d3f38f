/*
 * Maps the RenderAction table: a non-null expression attached to a Render, owned through idRender.
 * Each action in turn owns RenderActionTarget rows keyed by idRenderAction, so a Render's actions
 * form a two-level tree of owned rows.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{

	/// <summary>
	/// Entity definition for RenderAction table
	/// </summary>
	[Table("RenderAction", TableContentType.Data)]
	public abstract class RenderAction
	{		
	
		#region Atributtes	

		[Column("idRenderAction", CanBeNull=false)]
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
		
		[Column("rdrActDescription")]
		
		public abstract string Description
		{
			get;
			set;
		}
		
		/// <summary>
		/// Expression is non-null while Description is not, so an action needs an expression but
		/// may lack a description.
		/// </summary>
		[Column("rdrActExpression", CanBeNull=false)]
		
		public abstract string Expression
		{
			get;
			set;
		}
		
		[Column("guidRenderAction", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid
		{
			get;
			set;
		}
		
		[Column("rdrActResetAppearance", CanBeNull=false)]
		public abstract int ResetAppearance
		{
			get;
			set;
		}
		
		[Column("dplyRenderAction", CanBeNull=false)]
		public abstract int DeploymentState
		{
			get;
			set;
		}

		#endregion

		#region Relationships

		
		/// <summary>
		/// idRenderAction is the column RenderActionTarget declares with its owner attribute, tying
		/// both ends of this list together.
		/// </summary>
		[CompositionMultipleRelationParts(true,"idRenderAction")]
		public abstract List<RenderActionTarget> RenderActionTargetList
		{
			get;
			set;
		}


		#endregion

	}

}
