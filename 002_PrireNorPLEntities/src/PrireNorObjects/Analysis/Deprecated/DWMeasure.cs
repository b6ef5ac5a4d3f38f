/*
 * Maps a measure record to the DWMeasure metadata table, with no relations of its own;
 * DWReportMeasure and DWMeasureQualifier reference it. Only the Id, Guid, userDefined and
 * dplyMeasure columns are marked non-null, so the display and OLAP names may be absent.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated
{
	[TableAttribute("DWMeasure", TableContentType.Metadata)]
	public abstract class DWMeasure
	{
		#region Attributes

		[ColumnAttribute("idMeasure", CanBeNull = false)]
		[TypeColumnAttribute("Id")]
		public abstract int idMeasure {get; set;}

		[ColumnAttribute("measDisplayName")]
		public abstract string measDisplayName {get; set;}

		[ColumnAttribute("measOlapName")]
		public abstract string measOlapName {get; set;}

		/// <summary>
		/// Nullable int, so a measure may have no format key.
		/// </summary>
		[ColumnAttribute("idMeasureFormat")]
		public abstract int? idMeasureFormat {get; set;}

		[ColumnAttribute("guidMeasure", CanBeNull = false)]
		[TypeColumnAttribute("Guid")]
		public abstract Guid guidMeasure {get; set;}

		[ColumnAttribute("userDefined", CanBeNull = false)]
		public abstract bool userDefined {get; set;}

		[ColumnAttribute("dplyMeasure", CanBeNull = false)]
		public abstract int dplyMeasure {get; set;}

		#endregion
	}
}
