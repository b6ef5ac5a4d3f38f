/*
 * Maps the RenderEx table, the single optional extension part of a Render, which stores an XML
 * value object next to its own key.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
	/// <summary>
	/// Entity definition for RenderEx table
	/// </summary>
	[Table("RenderEx", TableContentType.Data)]
	public abstract class RenderExtended
	{		
	
		#region Atributtes	

		[Column("idRender", CanBeNull=false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract Render Render
		{
			get;
			set;
		}
		
		/// <summary>
		/// Getter only and non-null, so the XML wrapper is read from the entity and cannot be
		/// assigned through it.
		/// </summary>
		[Column("rdrXML", CanBeNull=false)]
		public abstract RenderexXmlVoWrapper Xml
		{
			get;
		}
		
		[Column("guidRenderex", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid
		{
			get;
			set;
		}
		
		[Column("dplyRenderex", CanBeNull=false)]
		public abstract int DeploymentState
		{
			get;
			set;
		}
		
		/// <summary>
		/// Own key idRenderEx; the link back to Render uses idRender instead.
		/// </summary>
		[Column("idRenderEx", CanBeNull=false)]
		[TypeColumn("Id")]
		public abstract int Id
		{
			get;
			set;
		}

		#endregion

	}

}
