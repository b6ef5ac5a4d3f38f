/*
 * Maps one measure placed on a report in the DWReportMeasure table. It is a part owned by DWReport
 * through idReport and references a DWMeasure.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated
{
	[TableAttribute("DWReportMeasure", TableContentType.Metadata)]
	public abstract class DWReportMeasure 
	{
		#region Attributes
		
		[TypeColumnAttribute("Id")]
		[ColumnAttribute("idReportMeasure", CanBeNull = false)]
		public abstract int idReportMeasure {get; set;}

		[ColumnAttribute("idReport", CanBeNull = false)]
		[CompositionMultipleRelationOwnerAttribute(true)]
		public abstract DWReport idReport {get; set;}

		/// <summary>
		/// Marked as a reference rather than ownership, so the measure is a separate record that
		/// other rows, such as DWMeasureQualifier, can also point to.
		/// </summary>
		[ColumnAttribute("idMeasure", CanBeNull = false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract DWMeasure idMeasure {get; set;}

		[ColumnAttribute("guidReportMeasure", CanBeNull = false)]
		[TypeColumnAttribute("Guid")]
		public abstract Guid guidReportMeasure {get; set;}

		[ColumnAttribute("dplyReportMeasure", CanBeNull = false)]
		public abstract int dplyReportMeasure {get; set;}

		#endregion
	}
}
