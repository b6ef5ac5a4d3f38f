/*
 * Appends transition log rows to BADSTRANSITIONHISTORY on a SQL Server target, resolving the case,
 * user and work-item GUIDs. ExtractData runs one INSERT ... SELECT in a transaction. Rows whose
 * idTransitionLog is already in the table are skipped, so repeated runs only add new entries.
 * PostProcess does nothing.
 */
using Prirenor.DA;
using Prirenor.Settings;

namespace Prirenor.DataStore.Extract
{
	internal class BaDsTransitionHistorySqlServer : DimensionBase, IDimension,
		IExtractData
	{
		protected override string DimName => "BADSTRANSITIONHISTORY";

		/// <summary>
		/// Cases and work items are looked up in both the closed and the open views through UNION
		/// ALL, so a transition is kept whatever the state of its case. A log row that lacks a
		/// match in any of the six joins (case, transition, type, user, from work item, to work
		/// item) is not inserted.
		/// </summary>
		internal const string script =
			"INSERT INTO BADSTRANSITIONHISTORY " +
			"(" +
			"    idTransitionHistory, " +
			"    guidTransition, " +
			"    guidCase, " +
			"    guidUser, " +
			"    guidWorkitemFrom, " +
			"    guidWorkitemTo, " +
			"    entryDate, " +
			"    idTransition, " +
			"    idTransitionType " +
			")" +
			"SELECT " +
			" tl.idTransitionLog, " +
			"        t.guidTransition, " +
			"        allcases.guidCase, " +
			"        wfu.guidUser, " +
			"        wifrom.guidWorkitem as guidWorkitemFrom, " +
			"        wito.guidWorkitem as guidWorkitemTo, " +
			"        tl.tlEntryDate, " +
			"        t.idTransition, " +
			"        tt.idTransitionType " +
			"FROM TRANSITIONLOG tl" +
			" INNER JOIN (" +
			"     SELECT idCase, guidCase FROM VWBA_WFE_WFCASECL" +
			"     UNION ALL" +
			"     SELECT idCase, guidCase FROM VWBA_WFE_WFCASE" +
			") allcases ON tl.idCase = allcases.idCase " +
			"INNER JOIN TRANSITION t ON tl.idTransition = t.idTransition " +
			"INNER JOIN TRANSITIONTYPE tt on tl.idTransitionType = tt.idTransitionType " +
			"INNER JOIN WFUSER wfu on tl.idUser = wfu.idUser " +
			"INNER JOIN (" +
			"     SELECT idWorkitem, guidWorkitem FROM VWBA_WFE_WORKITEM" +
			"     UNION ALL" +
			"     SELECT idWorkitem, guidWorkitem FROM VWBA_WFE_WORKITEMCL " +
			") wifrom on tl.idWorkItemFrom = wifrom.idWorkItem " +
			"INNER JOIN (" +
			"    SELECT idWorkitem, guidWorkitem FROM VWBA_WFE_WORKITEM" +
			"    UNION ALL " +
			"    SELECT idWorkitem, guidWorkitem FROM VWBA_WFE_WORKITEMCL " +
			") wito on tl.idWorkItemTo = wito.idWorkItem " +
			"WHERE tl.idTransitionLog NOT IN (SELECT idTransitionHistory FROM BADSTRANSITIONHISTORY) ";

		public void ExtractData(CConfiguration source, CConfiguration target)
		{
			ExecuteSingleQuery(target, script);
		}

		public void PostProcess(CConfiguration target)
		{
		}
	}
}
