/*
 * Declares reading and deleting log data for a single case or a collection of cases, with no table
 * argument.
 */
using System.Collections.Generic;

namespace Prirenor.Archiving.Data
{
    internal interface ILogDataProcessor
    {
        LogData GetData(CaseInfo caseInfo);

        LogData GetData(IEnumerable<CaseInfo> cases);

        void DeleteData(CaseInfo caseInfo);

        void DeleteData(IEnumerable<CaseInfo> cases);
    }
}
