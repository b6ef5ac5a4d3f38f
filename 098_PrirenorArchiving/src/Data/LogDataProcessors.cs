/*
 * Supplies, for each kind of workflow log, the SQL that reads the log rows belonging to a set of
 * cases and the SQL that deletes them. Each processor overrides members of LogDataProcessorBase:
 * TableName, optionally SortColumn and TimeOut, and the two sentence builders. Every builder
 * formats BuildIdList(cases) into an IN (...) filter. The queries also place NoLockTableHint after
 * every table reference. The processors keep no state of their own beyond the configuration handed
 * to the base constructor.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;
using Prirenor.Archiving.Helpers;

namespace Prirenor.Archiving.Data
{
	/// <summary>
	/// Reads transition log rows with their source and target tasks, and sets the longest TimeOut
	/// in this file, 10 * 60 = 600.
	/// </summary>
	class ActivityDataProcessor : LogDataProcessorBase, ILogDataProcessor
	{
		public ActivityDataProcessor(CConfiguration dbConfiguration) : base(dbConfiguration) { }

		protected override string TableName { get { return "Activity"; } }

		protected override string SortColumn { get { return "idWorkitemFrom"; } }

		protected override int TimeOut
		{
			get { return 10 * 60; } //10 minutes
		}

		/// <summary>
		/// TASK is joined twice: once as the transition's source task, and once under the alias
		/// TASK_1 as the target task. Each side's columns are renamed ...From or ...To so both fit
		/// in one row. The two user columns are named idUser and idUser_1 because TRANSITIONLOG and
		/// WISTATELOG both carry one.
		/// </summary>
		protected override string GetQuerySentence(IEnumerable<CaseInfo> cases)
		{
			// WISTATELOG is a LEFT OUTER JOIN, and the IS NULL term keeps transitions whose source
			// work item has no state log row. Without that term the state filter would drop those
			// rows, just as an inner join would. Rows come back ordered by case, then by
			// transition log id.
			return string.Format(
				" SELECT TRANSITIONLOG.idCase, TRANSITIONLOG.idTransitionLog, TRANSITIONLOG.idTransition, TRANSITION.guidTransition, " +
				" TASK.idTask AS idTaskFrom, TASK.guidTask AS guidTaskFrom, TASK.tskName AS TaskFromName, TASK.tskDisplayName AS TaskFromDisplayName, TASK.idTaskType AS idTaskFromType, " +
				" TASK_1.idTask AS idTaskTo, TASK_1.guidTask AS guidTaskTo, TASK_1.tskName AS TaskToName, TASK_1.tskDisplayName AS TaskToDisplayName, TASK_1.idTaskType AS idTaskToType,  " +
				" WISTATELOG.idUser, " +
				" TRANSITIONLOG.idUser AS idUser_1, " +
				" TRANSITIONLOG.tlEntryDate, TRANSITIONLOG.idWorkItemFrom, TRANSITIONLOG.idWorkItemTo, TRANSITIONLOG.idTransitionType " +
				" FROM TRANSITIONLOG {1} " +
				" INNER JOIN TRANSITION {1} ON TRANSITIONLOG.idTransition = TRANSITION.idTransition " +
				" INNER JOIN TASK {1} ON TRANSITION.idTaskFrom = TASK.idTask " +
				" INNER JOIN TASK {1} TASK_1 ON TRANSITION.idTaskTo = TASK_1.idTask " +
				" LEFT OUTER JOIN WISTATELOG {1} ON TRANSITIONLOG.idWorkItemFrom = WISTATELOG.idWorkItem " +
				" WHERE TRANSITIONLOG.idCase IN ({0}) " +
				" AND (WISTATELOG.idState = 4 OR WISTATELOG.idState = 7 OR WISTATELOG.idState IS NULL) " +
				" ORDER BY idCase, idTransitionLog", BuildIdList(cases), NoLockTableHint);
		}

		/// <summary>
		/// Deletes only TRANSITIONLOG rows; the TRANSITION and TASK rows joined in the query are
		/// left in place.
		/// </summary>
		protected override string GetDeleteSentence(IEnumerable<CaseInfo> cases)
		{
			return string.Format("DELETE FROM TRANSITIONLOG where idCase IN ({0})", BuildIdList(cases));
		}
	}

	class CaseAbortReasonDataProcessor : LogDataProcessorBase, ILogDataProcessor
	{
		public CaseAbortReasonDataProcessor(CConfiguration dbConfiguration) : base(dbConfiguration) { }
		protected override string TableName { get { return "CaseAbortReason"; } }
		/// <summary>
		/// No sort column is given to the base for this table.
		/// </summary>
		protected override string SortColumn { get { return null; } }

		/// <summary>
		/// Pairs each case's state log rows with its abort reason and keeps only rows with IDSTATE
		/// = 4. cslEntryDate is exposed as PrirenorLogDate, the same name the reassign query gives
		/// its date.
		/// </summary>
		protected override string GetQuerySentence(IEnumerable<CaseInfo> cases)
		{
			return string.Format("SELECT CASESTATELOG.idCase, CASESTATELOG.idUser, AbortReason, cslEntryDate AS PrirenorLogDate " +
								 "FROM CASESTATELOG {1} " +
								 "INNER JOIN WFCASEABORTREASON {1} ON WFCASEABORTREASON.IDCASE = CASESTATELOG.IDCASE " +
								 "WHERE CASESTATELOG.IDCASE IN ({0}) AND IDSTATE = 4 ", BuildIdList(cases), NoLockTableHint);
		}

		/// <summary>
		/// Deletes from WFCASEABORTREASON, not from CASESTATELOG; CaseStateDataProcessor deletes
		/// the case state log rows.
		/// </summary>
		protected override string GetDeleteSentence(IEnumerable<CaseInfo> cases)
		{
			return string.Format("DELETE FROM WFCASEABORTREASON WHERE idCase IN ({0})", BuildIdList(cases));
		}
	}

	class CaseStateDataProcessor : LogDataProcessorBase, ILogDataProcessor
	{
		public CaseStateDataProcessor(CConfiguration dbConfiguration) : base(dbConfiguration) { }

		protected override string TableName { get { return "CaseState"; } }

		protected override string SortColumn { get { return "idCaseStateLog"; } }

		/// <summary>
		/// Adds the state name csName by matching each log row's idState to CASESTATE.idCaseState.
		/// </summary>
		protected override string GetQuerySentence(IEnumerable<CaseInfo> cases)
		{
			return string.Format(
				"select idCase, idCaseStateLog, idState, csName, idUser, cslEntryDate, duration from CASESTATELOG {1} L " +
				"INNER JOIN CASESTATE {1} C on L.idState = C.idCaseState " +
				"WHERE IDCASE IN ({0}) ", BuildIdList(cases), NoLockTableHint);
		}

		protected override string GetDeleteSentence(IEnumerable<CaseInfo> cases)
		{
			return string.Format("DELETE FROM CASESTATELOG WHERE idCase IN ({0})", BuildIdList(cases));
		}
	}

	class AssignationDataProcessor : LogDataProcessorBase, ILogDataProcessor
	{
		public AssignationDataProcessor(CConfiguration dbConfiguration) : base(dbConfiguration) { }
		protected override string TableName { get { return "Assignation"; } }

		/// <summary>
		/// The LEFT JOIN keeps assignation rows whose type id has no match in BAASSIGNATIONLOGTYPE;
		/// for those rows idAssignationLogType and Name come back null.
		/// </summary>
		protected override string GetQuerySentence(IEnumerable<CaseInfo> cases)
		{
			return string.Format("SELECT idAssigLog, idWorkflow, idCase, idTask, idWorkItem, idUser, alEntryDate, AT.idAssignationLogType, AT.assigLogType AS Name " +
								 "FROM ASSIGNATIONLOG {1} AL LEFT JOIN BAASSIGNATIONLOGTYPE {1} AT " +
								 "ON AL.idAssignationLogType = AT.idAssignationLogType WHERE IDCASE IN ({0}) "
				, BuildIdList(cases), NoLockTableHint);
		}

		protected override string GetDeleteSentence(IEnumerable<CaseInfo> cases)
		{
			return string.Format("DELETE FROM ASSIGNATIONLOG WHERE idCase IN ({0})", BuildIdList(cases));
		}
	}

	class TaskDataProcessor : LogDataProcessorBase, ILogDataProcessor
	{
		public TaskDataProcessor(CConfiguration dbConfiguration) : base(dbConfiguration) { }

		protected override string TableName { get { return "Task"; } }

		/// <summary>
		/// Lists every work item of the cases with its task's ids and names.
		/// </summary>
		protected override string GetQuerySentence(IEnumerable<CaseInfo> cases)
		{
			return string.Format("SELECT W.idCase, W.idWorkitem, T.idTask, T.guidTask, T.tskName, T.tskDisplayName " +
								 "FROM WORKITEMCL {1} W INNER JOIN TASK {1} T ON W.idTask = T.idTask " +
								 "WHERE W.idCase IN ( {0} ) ", BuildIdList(cases), NoLockTableHint);
		}

		protected override string GetDeleteSentence(IEnumerable<CaseInfo> cases)
		{
			//Delete by case
			return string.Empty;
		}
	}

	class WorkItemStateDataProcessor : LogDataProcessorBase, ILogDataProcessor
	{
		public WorkItemStateDataProcessor(CConfiguration dbConfiguration) : base(dbConfiguration) { }

		protected override string TableName { get { return "WorkitemState"; } }

		protected override int TimeOut
		{
			get { return 5 * 60; } //5 minutes
		}

		/// <summary>
		/// WISTATELOG rows carry no case id in this query, so they reach their case through
		/// WORKITEMCL by work item id.
		/// </summary>
		protected override string GetQuerySentence(IEnumerable<CaseInfo> cases)
		{
			return string.Format(
				"select W.idCase, L.idWIStateLog, L.idWorkitem, L.idState, L.idUser, L.wislEntryDate, L.duration, S.wiName " +
				"from WISTATELOG {1} L " +
				"INNER JOIN WORKITEMSTATE {1} S ON L.idState = S.idWorkItemState " +
				"INNER JOIN WORKITEMCL {1} W ON L.idWorkitem = W.idWorkitem WHERE W.idCase IN ({0}) ", BuildIdList(cases), NoLockTableHint);
		}

		/// <summary>
		/// Follows the same route as the query: a WORKITEMCL subquery finds the work items of the
		/// cases.
		/// </summary>
		protected override string GetDeleteSentence(IEnumerable<CaseInfo> cases)
		{
			return string.Format("DELETE FROM WISTATELOG WHERE idWorkItem IN (SELECT idWorkItem FROM WORKITEMCL WHERE idCase IN ({0}))", BuildIdList(cases));
		}
	}

	class ReassignDataProcessor : LogDataProcessorBase, ILogDataProcessor
	{
		public ReassignDataProcessor(CConfiguration dbConfiguration) : base(dbConfiguration) { }

		protected override string TableName { get { return "Reassign"; } }

		/// <summary>
		/// Renames the user columns to idUserFrom, idUserTo and idUserAdmin, and orders rows by
		/// case, then by work item.
		/// </summary>
		protected override string GetQuerySentence(IEnumerable<CaseInfo> cases)
		{
			return string.Format("SELECT idCase, idWorkitem, idOldUser AS idUserFrom, idNewUser AS idUserTo, idAdmonUser AS idUserAdmin, rlOldAssignDate AS PrirenorLogDate FROM REASSIGNLOG {1} WHERE IDCASE IN ({0}) ORDER BY idCase, idWorkitem", BuildIdList(cases), NoLockTableHint);
		}

		protected override string GetDeleteSentence(IEnumerable<CaseInfo> cases)
		{
			return string.Format("DELETE FROM REASSIGNLOG WHERE idCase IN ({0})", BuildIdList(cases));
		}
	}

	class EntityDataProcessor : LogDataProcessorBase, ILogDataProcessor
	{
		public EntityDataProcessor(CConfiguration dbConfiguration) : base(dbConfiguration) { }
		protected override string TableName { get { return "Entity"; } }

		protected override int TimeOut
		{
			get { return 120; } //Two minutes
		}

		/// <summary>
		/// The comma joins with equality conditions in WHERE act as inner joins, so entity log rows
		/// without attribute values are not returned. Values from ATTRIBLOG and ATTRIBCHARLOG are
		/// merged by UNION ALL into one alNewValue column, and duplicates are kept.
		/// </summary>
		protected override string GetQuerySentence(IEnumerable<CaseInfo> cases)
		{
			return string.Format(
				" SELECT W.idCase, EL.idWorkitem, EL.idUser, EL.idEntityLog, E.idEnt, " +
				" E.guidEnt, EL.idSurrogateKey, E.entName, E.entDisplayName, EL.idEntLogOpType, EL.elNewDisabled, " +
				"A.idAttrib, A.guidAttrib, A.attribDisplayName, A.attribName, AL.alNewValue, EL.elEntryDate AS EntryDate " +
				" FROM ENTITYLOG {1} EL, ENTITY {1} E, " +
				" (select idEntityLog, idAttrib, alNewValue FROM ATTRIBLOG {1} UNION ALL SELECT idEntityLog, idAttrib, aclNewValue FROM ATTRIBCHARLOG {1}) AL, " +
				" ATTRIB {1} A, " +
				" WORKITEMCL {1} W " +
				" WHERE EL.idWorkItem = W.idWorkItem " +
				" AND EL.idEnt = E.idEnt " +
				" AND EL.idEntityLog = AL.idEntityLog " +
				" AND AL.idAttrib = A.idAttrib " +
				" AND W.idCase IN ({0}) ", BuildIdList(cases), NoLockTableHint);
		}

		/// <summary>
		/// The work item subquery text is embedded in each of the three statements. Attribute rows
		/// are deleted before ENTITYLOG because they are found through ENTITYLOG's idEntityLog;
		/// deleting ENTITYLOG first would leave the two attribute subqueries matching nothing.
		/// </summary>
		protected override string GetDeleteSentence(IEnumerable<CaseInfo> cases)
		{
			var workItemsToArchive = string.Format("SELECT idWorkitem FROM WORKITEMCL WHERE idCase IN ({0})", BuildIdList(cases));

			return BuildBlockSentence(new string[]{string.Format("DELETE FROM ATTRIBCHARLOG WHERE idEntityLog IN (SELECT idEntityLog FROM ENTITYLOG WHERE idWorkItem IN ({0})) ", workItemsToArchive), 
			string.Format("DELETE FROM ATTRIBLOG WHERE idEntityLog IN (SELECT idEntityLog FROM ENTITYLOG WHERE idWorkItem IN ({0})) ", workItemsToArchive), 
			string.Format("DELETE FROM ENTITYLOG WHERE idWorkItem IN ({0}) ", workItemsToArchive)});
		}
	}
}
