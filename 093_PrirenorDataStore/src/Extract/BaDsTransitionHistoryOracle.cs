/*
 * Copies transition-log rows into BADSTRANSITIONHISTORY on the target connection. It runs one
 * anonymous BEGIN…END block that turns each log row's numeric case, user and from/to work-item ids
 * into their guid values. The block is a constant string, and ExtractData runs it through the
 * inherited ExecuteSingleQuery. PostProcess does nothing.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
    class BaDsTransitionHistoryOracle : DimensionBase, IDimension, IExtractData
    {
        /// <summary>
        /// Case ids are looked up in the union of two case views. Work-item ids are looked up in
        /// the union of two work-item views, which is joined twice, as wifrom and wito. Every join
        /// is INNER, so a log row whose case, transition, type, user or either work item is not
        /// found is not inserted. The NOT IN test on idTransitionHistory skips log ids that were
        /// already copied, so a rerun adds only new rows. COMMIT sits inside the block, so each run
        /// commits its own insert.
        /// </summary>
        internal const string script = "BEGIN INSERT INTO BADSTRANSITIONHISTORY (" +
            "    idTransitionHistory, " +
            "    guidTransition, " +
            "    guidCase, " +
            "    guidUser, " +
            "    guidWorkitemFrom, " +
            "    guidWorkitemTo, " +
            "    entryDate, " +
            "    idTransition, " +
            "    idTransitionType )" +
            "SELECT  tl.idTransitionLog, " +
            "        t.guidTransition, " +
            "        allcases.guidCase, " +
            "        wfu.guidUser, " +
            "        wifrom.guidWorkitem as guidWorkitemFrom, " +
            "        wito.guidWorkitem as guidWorkitemTo, " +
            "        tl.tlEntryDate, " +
            "        t.idTransition, " +
            "        tt.idTransitionType " +
            "FROM TRANSITIONLOG tl " +
            "INNER JOIN ( " +
            "    SELECT idCase, guidCase FROM VWBA_WFE_WFCASECL " +
            "    UNION ALL " +
            "    SELECT idCase, guidCase FROM VWBA_WFE_WFCASE) allcases ON tl.idCase = allcases.idCase " +
            "INNER JOIN TRANSITION t ON tl.idTransition = t.idTransition " +
            "INNER JOIN TRANSITIONTYPE tt on tl.idTransitionType = tt.idTransitionType " +
            "INNER JOIN WFUSER wfu on tl.idUser = wfu.idUser " +
            "INNER JOIN ( " +
            "    SELECT idWorkitem, guidWorkitem FROM VWBA_WFE_WORKITEM " +
            "    UNION ALL " +
            "    SELECT idWorkitem, guidWorkitem FROM VWBA_WFE_WORKITEMCL ) wifrom on tl.idWorkItemFrom = wifrom.idWorkItem " +
            "INNER JOIN (" +
            "    SELECT idWorkitem, guidWorkitem FROM VWBA_WFE_WORKITEM" +
            "    UNION ALL " +
            "    SELECT idWorkitem, guidWorkitem FROM VWBA_WFE_WORKITEMCL ) wito on tl.idWorkItemTo = wito.idWorkItem " +
            "WHERE tl.idTransitionLog NOT IN (SELECT idTransitionHistory FROM BADSTRANSITIONHISTORY); COMMIT; END; ";

        protected override string DimName
        {
            get { return "BADSTRANSITIONHISTORY"; }
        }

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            // The source configuration is ignored, because the whole insert reads and writes
            // through the target connection.
            ExecuteSingleQuery(target, script);
        }

        public void PostProcess(CConfiguration target)
        {
            
        }
    }
}
