/*
 * Describes one context row of a dimension in the DWDimensionContext metadata table, with a
 * required application path and a required source entity path. It is the part side of the
 * composition declared on DWDimension.DWDimensionContextList.
 */
using System;

using EntityObject = PrireNor.PL.Entities.PrireNorObjects.Entities.Entity;

using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated
{
	[TableAttribute("DWDimensionContext", TableContentType.Metadata)]
	public abstract class DWDimensionContext
	{
		#region Attributes
		
		[TypeColumnAttribute("Id")]
		[ColumnAttribute("idDimensionContext", CanBeNull = false)]
		public abstract int idDimensionContext {get; set;}

		/// <summary>
		/// Typed as the owning DWDimension and marked as owner; the column can't be null, so every
		/// context row belongs to one dimension.
		/// </summary>
		[ColumnAttribute("idDimension", CanBeNull = false)]
		[CompositionMultipleRelationOwnerAttribute(true)]
		public abstract DWDimension idDimension {get; set;}

		[ColumnAttribute("appPath", CanBeNull = false)]
		public abstract string appPath {get; set;}

		[ColumnAttribute("srcEntityPath", CanBeNull = false)]
		public abstract string srcEntityPath {get; set;}

		[TypeColumnAttribute("Guid")]
		[ColumnAttribute("guidDimensionContext", CanBeNull = false)]
		public abstract Guid guidDimensionContext {get; set;}

		[ColumnAttribute("dplyDimensionContext", CanBeNull = false)]
		public abstract int dplyDimensionContext {get; set;}

		#endregion
	}
}
