/*
 * Maps a qualifier row in the DWMeasureQualifier metadata table that ties one report, one measure
 * and one evaluation type to a goal value and thresholds. All three links are required reference
 * relations rather than compositions, so the qualifier is not among the part lists declared on
 * DWReport. It also carries a semantic name, tagged as the type's name column, and a display name.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated.Constant;


namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated
{
	[TableAttribute("DWMeasureQualifier",  TableContentType.Metadata)]
	public abstract class DWMeasureQualifier
	{
		#region Attributes
		
		[TypeColumnAttribute("Id")]
		[ColumnAttribute("idMeasureQualifier", CanBeNull = false)]
		public abstract int idMeasureQualifier {get; set;}

		[ColumnAttribute("idReport", CanBeNull = false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract DWReport idReport {get; set;}

		[ColumnAttribute("idMeasure", CanBeNull = false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract DWMeasure idMeasure {get; set;}

		[ColumnAttribute("idEvaluationType", CanBeNull = false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract DWEvaluationType idEvaluationType {get; set;}

		[ColumnAttribute("goalValue", CanBeNull = false)]
		public abstract double goalValue {get; set;}

		/// <summary>
		/// The first two thresholds are required doubles, while evThres3 and evThres4 are nullable,
		/// so a qualifier may set two, three or four thresholds.
		/// </summary>
		[ColumnAttribute("evThres1", CanBeNull = false)]
		public abstract double evThres1 {get; set;}

		[ColumnAttribute("evThres2", CanBeNull = false)]
		public abstract double evThres2 {get; set;}

		[ColumnAttribute("evThres3")]
		public abstract double? evThres3 {get; set;}

		[ColumnAttribute("evThres4")]
		public abstract double? evThres4 {get; set;}

		[ColumnAttribute("guidMeasureQualifier", CanBeNull = false)]
		[TypeColumnAttribute("Guid")]
		public abstract Guid guidMeasureQualifier {get; set;}

		[ColumnAttribute("dplyMeasureQualifier", CanBeNull = false)]
		public abstract int dplyMeasureQualifier {get; set;}

		[ColumnAttribute("requiredContext")]
		public abstract string requiredContext {get; set;}

		[ColumnAttribute("semName")]
		[TypeColumnAttribute("Name")]
		public abstract string semName {get; set;}

		[ColumnAttribute("semDisplayName")]
		public abstract string semDisplayName { get; set;}

		#endregion
	}
}
