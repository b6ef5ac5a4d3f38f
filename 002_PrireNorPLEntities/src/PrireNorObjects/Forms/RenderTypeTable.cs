/*
 * Maps the RenderType table, which Render.RenderType references through the rdrType column that is
 * also this table's key.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
	/// <summary>
	/// Entity definition for RenderType table
	/// </summary>
	[Table("RenderType", TableContentType.Data)]
	public abstract class RenderTypeTable
	{		
	
		#region Atributtes	

		[Column("rdrType", CanBeNull=false)]
		[TypeColumn("Id")]
		public abstract int Id
		{
			get;
			set;
		}
		
		[Column("rdrTypeName")]
		[TypeColumn("Name")]
		public abstract string Name
		{
			get;
			set;
		}
		
		[Column("guidRenderType", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid
		{
			get;
			set;
		}
		
		[Column("dplyRenderType", CanBeNull=false)]
		public abstract int DeploymentState
		{
			get;
			set;
		}
		
		/// <summary>
		/// Composition part; UserField declares the matching owner side keyed on idUserField, so a
		/// render type can own one user field.
		/// </summary>
		[Column("idUserField")]
		[CompositionSingleRelationPart(true)]
		public abstract UserField UserField
		{
			get;
			set;
		}

		#endregion

	}

}
