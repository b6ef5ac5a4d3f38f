/*
 * Maps the RenderTab table, the tabs a Render can be placed on through Render.RenderTab. A tab has
 * the same name, display name, text and order columns as RenderGroup. It has no parent column, so
 * tabs do not nest.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
	/// <summary>
	/// Entity definition for RenderTab table
	/// </summary>
	[Table("RenderTab", TableContentType.Data)]
	public abstract class RenderTab
	{		
	
		#region Atributtes	

		[Column("idRenderTab", CanBeNull=false)]
		[TypeColumn("Id")]
		public abstract int Id
		{
			get;
			set;
		}
		
		[Column("rdrTabName", CanBeNull=false)]
		[TypeColumn("Name")]
		public abstract string Name
		{
			get;
			set;
		}
		
		[Column("rdrTabDisplayName", CanBeNull=false)]
		
		public abstract string DisplayName
		{
			get;
			set;
		}
		
		[Column("rdrTabDescription")]
		
		public abstract string Description
		{
			get;
			set;
		}
		
		[Column("rdrTabHelpText")]
		
		public abstract string HelpText
		{
			get;
			set;
		}
		
		/// <summary>
		/// Nullable; the property is named DisplayOrder here but Order on Render and RenderGroup.
		/// </summary>
		[Column("rdrTabDisplayOrder")]
		
		public abstract int? DisplayOrder
		{
			get;
			set;
		}
		
		[Column("guidRenderTab", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid
		{
			get;
			set;
		}
		
		[Column("dplyRenderTab", CanBeNull=false)]
		public abstract int DeploymentState
		{
			get;
			set;
		}

		#endregion

	}

}
