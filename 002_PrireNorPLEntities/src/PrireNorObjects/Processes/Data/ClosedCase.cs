/*
 * Abstract entity for the WfCaseCl data table, holding a case's dates, priority, severity,
 * workflow, state, creator, manager, parent links, path and amount. Unlike several other process
 * entities here, every link (workflow, state, parent case, parent task, parent work item) is a raw
 * integer id rather than a referenced object.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	/// <summary>
	///  Represents the persistent object ClosedCase
	/// </summary>
	[TableAttribute("WfCaseCl", TableContentType.Data)]
	public abstract class ClosedCase
	{
		[ColumnAttribute("idCase", CanBeNull=false)]
		[TypeColumnAttribute("Id")]
		public abstract int idCase{get;set;}

		/// <summary>
		/// Creation, solution and estimated solution dates are all required; only the extended
		/// estimated solution date further down may be null.
		/// </summary>
		[ColumnAttribute("casCreationDate",  CanBeNull=false)]
		public abstract System.DateTime casCreationDate {get;set;}

		[ColumnAttribute("casSolutionDate",  CanBeNull=false)]
		public abstract System.DateTime casSolutionDate {get;set;}

		[ColumnAttribute("casEstimatedSolutionDate",  CanBeNull=false)]
		public abstract System.DateTime casEstimatedSolutionDate {get;set;}

		[ColumnAttribute("priority")]
		public abstract Nullable<int> priority {get;set;}

		[ColumnAttribute("severity")]
		public abstract Nullable<int> severity {get;set;}

		[ColumnAttribute("idWorkflow", CanBeNull=false)]
		public abstract int idWorkflow{get;set;}

		[ColumnAttribute("idCreatorUser")]
		public abstract Nullable<int> idCreatorUser {get;set;}

		[ColumnAttribute("idCaseManager")]
		public abstract Nullable<int> idCaseManager {get;set;}

		[ColumnAttribute("idCaseState", CanBeNull=false)]
		public abstract int idCaseState{get;set;}

		/// <summary>
		/// Parent case, parent task and parent work item ids are nullable, so any of them may be
		/// left empty.
		/// </summary>
		[ColumnAttribute("idParentCase")]
		public abstract Nullable<int> idParentCase{get;set;}

		[ColumnAttribute("idParentTask")]
		public abstract Nullable<int> idParentTask {get;set;}

		[ColumnAttribute("idSubProcType")]
		public abstract Nullable<int> idSubProcType{get;set;}

		[ColumnAttribute("radNumber")]
		public abstract string radNumber{get;set;}

		[ColumnAttribute("idParentWorkItem")]
		public abstract Nullable<int> idParentWorkItem{get;set;}

		[ColumnAttribute("casExtEstimatedSolutionDate")]
		public abstract Nullable<System.DateTime> casExtEstimatedSolutionDate {get;set;}

		[ColumnAttribute("idCasePath")]
		public abstract Nullable<int> idCasePath{get;set;}

		/// <summary>
		/// ancestorPath is a string column and may be null, as may radNumber above.
		/// </summary>
		[ColumnAttribute("ancestorPath")]
		public abstract string ancestorPath{get;set;}

		[ColumnAttribute("CaseClosed")]
		public abstract Nullable<int> CaseClosed{get;set;}

		/// <summary>
		/// Required Decimal; unlike priority, severity and duration, it cannot be null.
		/// </summary>
		[ColumnAttribute("amount", CanBeNull= false)]
		public abstract Decimal amount{get;set;}

		[ColumnAttribute("idOrg")]
		public abstract Nullable<int> idOrg{get;set;}

		[ColumnAttribute("duration")]
		public abstract Nullable<int> duration {get;set;}
	}
}
