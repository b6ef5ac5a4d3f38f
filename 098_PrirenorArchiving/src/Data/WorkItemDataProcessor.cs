/*
 * Reads the work items of a batch of cases, joined with each case's GUID and closed flag, ordered
 * by case and then work item id. The default 60-second timeout and the idworkitem sort column
 * apply.
 */
using System.Collections.Generic;
using Prirenor.DA;

namespace Prirenor.Archiving.Data
{
    internal class WorkItemDataProcessor : LogDataProcessorBase
    {
        public WorkItemDataProcessor(CConfiguration dbConfiguration)
            : base(dbConfiguration)
        {
        }

        protected override string TableName => "Workitem";

        protected override string GetQuerySentence(IEnumerable<CaseInfo> cases)
        {
            // Placeholder {1} puts the NOLOCK hint after each table, or nothing on Oracle.
            return string.Format(
                "SELECT W.idCase, C.caseGuid, C.caseClosed, W.idWorkitem " +
                " FROM WORKITEMCL {1} W " +
                " INNER JOIN WFCASECL {1} C ON W.idCase = C.idCase " +
                " WHERE " +
                " C.idCase IN ({0}) " +
                " ORDER BY idCase, idWorkitem ", BuildIdList(cases), NoLockTableHint);
        }

        protected override string GetDeleteSentence(IEnumerable<CaseInfo> cases)
        {
            return string.Empty;
        }
    }
}
