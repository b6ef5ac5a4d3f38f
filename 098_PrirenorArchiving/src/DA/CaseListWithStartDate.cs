/*
 * Lists the cases that are not yet archived and whose solution date falls in a half-open date
 * range, together with each case's work item count. The rows are ordered by case id and returned
 * as a DataSet table named by the caller.
 */
using System;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace Prirenor.Archiving.DA
{
    internal class CaseListWithStartDate : CaseBase, ICasesDA
    {
        private DateTime _fromDate;
        private DateTime _toDate;

        public CaseListWithStartDate(CConfiguration configuration, DateTime fromDate, DateTime toDate, string tableName)
        {
            Configuration = configuration;
            _fromDate = fromDate;
            _toDate = toDate;
            TableName = tableName;
        }

        private string GetQuery()
        {
            // The inner join leaves out cases that have no work items, and count(*) gives the
            // numWorkitems value for each case.
            return "SELECT C.idCase,CaseGuid,casSolutionDate, count(*) numWorkitems " +
                   "FROM WFCASECL C INNER JOIN WORKITEMCL W ON C.idCase = W.idCase " +
                   "WHERE casSolutionDate >= @fromDate AND casSolutionDate < @toDate AND caseArchived != 1 " +
                   "GROUP BY C.idCase, CaseGuid, casSolutionDate " +
                   "ORDER BY C.idCase ";
        }

        private DataSet RunQuery()
        {
            using (var db = GetDataProvider(Configuration))
            {
                // Both bounds are cut to midnight, so the range starts at the beginning of the
                // fromDate day and stops before the toDate day. A toDate at any time on day D
                // excludes every case solved on D.
                db.AddParameter("@fromDate", EDataType.DateTime, 0, _fromDate.Date);
                db.AddParameter("@toDate", EDataType.DateTime, 0, _toDate.Date);
                return db.RunQuery(GetQuery(), TableName);
            }
        }

        public DataSet GetDataSet()
        {
            return RunQuery();
        }
    }
}
