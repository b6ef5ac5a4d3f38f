/*
 * Declares how log data is read and deleted per source table, for one case or a batch of cases,
 * and how a cache is checked and loaded from a collection of cases.
 */
using System.Collections.Generic;
using Prirenor.Archiving.Data;

namespace Prirenor.Archiving
{
    internal interface IArchivingDataSourceFactory
    {
        LogData GetData(EDataSourceTable sourceTable, CaseInfo caseId);

        LogData GetData(EDataSourceTable sourceTable, IEnumerable<CaseInfo> cases);

        void DeleteData(EDataSourceTable sourceTable, IEnumerable<CaseInfo> cases);

        bool IsCacheSet();

        void LoadCache(IEnumerable<CaseInfo> cachedCases);
    }

    /// <summary>
    /// Names the table that GetData and DeleteData act on; with no explicit values, the members
    /// number from 0 for Workitem up to 9 for AssignationLog, in declaration order.
    /// </summary>
    internal enum EDataSourceTable
    {
        Workitem,
        Task,
        UserLog,
        EntityLog,
        ActivityLog,
        ReassignLog,
        CaseAbortReasonLog,
        CaseStateLog,
        WorkitemStateLog,
        AssignationLog
    }
}
