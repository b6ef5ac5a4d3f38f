/*
 * Abstract entity for the CaseManager data table, tying a WorkflowManagerRule to optional role,
 * skill, position, area and location filters, an optional Rule and an include flag. Both rule
 * columns are exposed as objects through reference relations, while the filters stay nullable
 * integer ids.
 */
using System;

using System.Data;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	/// <summary>
	///  Represents the persistent object CaseManager
	/// </summary>
	[TableAttribute("CaseManager", TableContentType.Data)]
	public abstract class CaseManager
	{
		[ColumnAttribute("idCaseManager", CanBeNull=false)]
		[TypeColumnAttribute("Id")]
		public abstract int idCaseManager{get;set;}

		[ColumnAttribute("idCaseManRule",  CanBeNull=false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract PrireNorObjects.Rules.WorkflowManagerRule idCaseManRule {get;set;}

		/// <summary>
		/// These five filter ids are nullable, so a row may set any subset of them, including none.
		/// </summary>
		[ColumnAttribute("idRole")]
		public abstract Nullable<int> idRole {get;set;}

		[ColumnAttribute("idSkill")]
		public abstract Nullable<int> idSkill {get;set;}

		[ColumnAttribute("idPosition")]
		public abstract Nullable<int> idPosition {get;set;}

		[ColumnAttribute("idArea")]
		public abstract Nullable<int> idArea {get;set;}

		[ColumnAttribute("idLocation")]
		public abstract Nullable<int> idLocation {get;set;}

		[ColumnAttribute("idRule")]
		[ReferenceRelationUsedAttribute(true)]
		public abstract PrireNorObjects.Rules.Rule idRule {get;set;}

		/// <summary>
		/// Required, unlike the filters above, so every row states include as true or false.
		/// </summary>
		[ColumnAttribute("include", CanBeNull=false)]
		public abstract bool include {get;set;}

	}
}
