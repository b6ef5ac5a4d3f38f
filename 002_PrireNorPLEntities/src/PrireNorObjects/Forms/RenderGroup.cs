/*
 * Maps the RenderGroup table, the groups that Render.RenderGroup points at. A group has a non-null
 * name and display name, optional text and order, and may sit under a parent group.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
	/// <summary>
	/// Entity definition for RenderGroup table
	/// </summary>
	[Table("RenderGroup", TableContentType.Data)]
	public abstract class RenderGroup
	{		
	
		#region Atributtes	

		[Column("idRenderGroup", CanBeNull=false)]
		[TypeColumn("Id")]
		public abstract int Id
		{
			get;
			set;
		}
		
		/// <summary>
		/// TypeColumn("Name") tags this as the name column; it is non-null.
		/// </summary>
		[Column("rdrGrpName", CanBeNull=false)]
		[TypeColumn("Name")]
		public abstract string Name
		{
			get;
			set;
		}
		
		[Column("rdrGrpDisplayName", CanBeNull=false)]
		
		public abstract string DisplayName
		{
			get;
			set;
		}
		
		[Column("rdrGrpDescription")]
		
		public abstract string Description
		{
			get;
			set;
		}
		
		[Column("rdrGrpHelpText")]
		
		public abstract string HelpText
		{
			get;
			set;
		}
		
		/// <summary>
		/// Nullable, unlike Render.Order, so a group may have no display position.
		/// </summary>
		[Column("rdrGrpDisplayOrder")]
		
		public abstract int? Order
		{
			get;
			set;
		}
		
		/// <summary>
		/// Nullable self-reference: a group with no idRdrGrpParent value has no parent, and one
		/// with a value nests under another RenderGroup.
		/// </summary>
		[Column("idRdrGrpParent")]
		[ReferenceRelationUsed(true)]
		public abstract RenderGroup ParentGroup
		{
			get;
			set;
		}
		
		[Column("guidRenderGroup", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid
		{
			get;
			set;
		}
		
		[Column("dplyRenderGroup", CanBeNull=false)]
		public abstract int DeploymentState
		{
			get;
			set;
		}

		#endregion

	}

}
