/*
 * Maps a report in the DWReport metadata table and owns three composed part lists: measures, tabs
 * and tab slicers. Each list's attribute names idReport, the column through which the matching
 * part class points back with an owner-marked property.
 */
using System;
using System.Collections.Generic;

using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated
{
	[TableAttribute("DWReport", TableContentType.Metadata)]
	public abstract class DWReport
	{
		#region Attributes

		[TypeColumnAttribute("Id")]
		[ColumnAttribute("idReport", CanBeNull = false)]
		public abstract int idReport {get; set;}

		[ColumnAttribute("repDisplayName")]
		public abstract string repDisplayName {get; set;}

		[ColumnAttribute("guidReport", CanBeNull = false)]
		[TypeColumnAttribute("Guid")]
		public abstract Guid guidReport {get; set;}

		[ColumnAttribute("userDefined", CanBeNull = false)]
		public abstract bool userDefined {get; set;}

		[ColumnAttribute("dplyReport", CanBeNull = false)]
		public abstract int dplyReport {get; set;}

        /// <summary>
        /// The cube column lacks CanBeNull = false, so a report may have no cube name.
        /// </summary>
        [ColumnAttribute("cube")]
        public abstract string cube { get; set; } 

		[CompositionMultipleRelationPartsAttribute(true, "idReport")]
		public abstract List<DWReportMeasure> DWReportMeasureList {get; set;}

		[CompositionMultipleRelationPartsAttribute(true, "idReport")]
		public abstract List<DWReportTab> DWReportTabList {get; set;}

		[CompositionMultipleRelationPartsAttribute(true, "idReport")]
		public abstract List<DWTabSlicer> DWTabSlicerList {get; set;}

		#endregion
	}
}
