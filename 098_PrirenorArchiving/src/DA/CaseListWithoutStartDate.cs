/*
 * Lists every unarchived case solved before the end date, with its work item count, ordered by
 * case id. It matches the start-date query except that it has no lower bound, so it reaches back
 * to the oldest case.
 */
using System;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace Prirenor.Archiving.DA
{
    internal class CaseListWithoutStartDate : CaseBase, ICasesDA
    {
        private DateTime _toDate;

        public CaseListWithoutStartDate(CConfiguration configuration, DateTime toDate, string tableName)
        {
            Configuration = configuration;
            _toDate = toDate;
            TableName = tableName;
        }

        private string GetQuery()
        {
            return "SELECT C.idCase,CaseGuid,casSolutionDate, count(*) numWorkitems " +
                "FROM WFCASECL C INNER JOIN WORKITEMCL W ON C.idCase = W.idCase " +
                "WHERE casSolutionDate < @toDate AND caseArchived != 1 " +
                "GROUP BY C.idCase, CaseGuid, casSolutionDate " +
                "ORDER BY C.idCase ";
        }

        private DataSet RunQuery()
        {
            using (var db = GetDataProvider(Configuration))
            {
                // The bound is cut to midnight, so cases solved at any time on the toDate day
                // itself are left out, along with everything later.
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
