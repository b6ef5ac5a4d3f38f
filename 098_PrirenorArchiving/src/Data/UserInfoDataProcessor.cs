/*
 * Reads the entity log entries for the work items of a batch of cases, along with the user on each
 * entry. The rows are ordered by case, work item, user and log id.
 */
using System.Collections.Generic;
using Prirenor.DA;

namespace Prirenor.Archiving.Data
{
    internal class UserInfoDataProcessor : LogDataProcessorBase
    {
        public UserInfoDataProcessor(CConfiguration dbConfiguration)
            : base(dbConfiguration)
        {
        }

        protected override string TableName => "UserInfo";

        /// <summary>
        /// Replaces the 60-second default with 300 seconds for this query.
        /// </summary>
        protected override int TimeOut => 300;

        protected override string GetQuerySentence(IEnumerable<CaseInfo> cases)
        {
            return string.Format(
                "SELECT EL.idEntityLog, W.idCase, W.idWorkitem, EL.elEntryDate AS EntryDate, EL.idUser " +
                " FROM ENTITYLOG {1} EL, " +
                " WORKITEMCL {1} W " +
                " WHERE " +
                " EL.idWorkItem = W.idWorkItem " +
                " AND W.idCase IN ({0}) " +
                " ORDER BY idCase, idWorkitem, idUser, idEntityLog ", BuildIdList(cases), NoLockTableHint);
        }

        /// <summary>
        /// Supplies no delete statement for this table; the result is an empty string.
        /// </summary>
        protected override string GetDeleteSentence(IEnumerable<CaseInfo> cases)
        {
            return string.Empty;
        }
    }
}
