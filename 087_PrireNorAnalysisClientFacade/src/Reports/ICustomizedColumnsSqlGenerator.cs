/*
 * Turns an analysis path into SQL join strings, using an alias prefix and a map of aliases already
 * used.
 */
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface ICustomizedColumnsSqlGenerator
    {
        List<string> GetSqlJoinList(
            string analysisPath, 
            CasesType type, 
            string aliasPrefix, 
            Dictionary<string, string> usedAlias);
    }
}
