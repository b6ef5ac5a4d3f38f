/*
 * Helper contract for saved analysis queries: per-user name checks, parameter processing and
 * conversion of old queries, and building a nullable integer query parameter.
 */
using Prirenor.BusinessEntities;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    public interface IAnalysisQueriesHelper
    {
        bool QueryNameExists(int userId, string queryName);

        bool QueryNameExists(int queryId, int userId, string queryName);

        ReportParameter ProcessParameter(ReportParameter parameters, ICredential credential);

        ReportParameter ConvertOldAnalysisQuery(ReportParameter reportParameter);

        QueryParam GetNullableIntParameter(string name, int? value);
    }
}
