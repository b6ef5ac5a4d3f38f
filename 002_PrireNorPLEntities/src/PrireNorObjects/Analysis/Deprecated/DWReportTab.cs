/*
 * Maps one tab of a report in the DWReportTab table. It is a part owned by DWReport through
 * idReport and references one DWDimension.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated
{
	[TableAttribute("DWReportTab", TableContentType.Metadata)]
	public abstract class DWReportTab
	{
		#region Attributes

		[TypeColumnAttribute("Id")]
		[ColumnAttribute("idReportTab", CanBeNull = false)]
		public abstract int idReportTab {get; set;}

		[ColumnAttribute("idReport", CanBeNull = false)]
		[CompositionMultipleRelationOwnerAttribute(true)]
		public abstract DWReport idReport {get; set;}

		/// <summary>
		/// A required reference, so a tab cannot be stored without a dimension.
		/// </summary>
		[ColumnAttribute("idDimension", CanBeNull = false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract DWDimension idDimension {get; set;}

		[ColumnAttribute("guidReportTab", CanBeNull = false)]
		[TypeColumnAttribute("Guid")]
		public abstract Guid guidReportTab {get; set;}
		
		[ColumnAttribute("dplyReportTab", CanBeNull = false)]
		public abstract int dplyReportTab {get; set;}
		#endregion
	}
}
