/*
 * Maps a slicer row in the DWTabSlicer table. It is owned by a DWReport through idReport and links
 * a tab dimension to a slicer dimension.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated
{
	[TableAttribute("DWTabSlicer", TableContentType.Metadata)]
	public abstract class DWTabSlicer
	{
		#region Attributes

		[ColumnAttribute("idTabSlicer", CanBeNull = false)]
		[TypeColumnAttribute("Id")]
		public abstract int idTabSlicer {get; set;}

		[ColumnAttribute("idReport", CanBeNull = false)]
		[CompositionMultipleRelationOwnerAttribute(true)]
		public abstract DWReport idReport {get; set;}

		/// <summary>
		/// Both dimension columns reference DWDimension, so the two roles are told apart only by
		/// column name, and both are required.
		/// </summary>
		[ColumnAttribute("idTabDimension", CanBeNull = false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract DWDimension idTabDimension {get; set;}

		[ColumnAttribute("idSlicerDimension", CanBeNull = false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract DWDimension idSlicerDimension {get; set;}

		[ColumnAttribute("guidTabSlicer", CanBeNull = false)]
		[TypeColumnAttribute("Guid")]
		public abstract Guid guidTabSlicer {get; set;}

		[ColumnAttribute("dplyTabSlicer", CanBeNull = false)]
		public abstract int dplyTabSlicer {get; set;}

		#endregion
	}
}
