/*
 * Contract to save, update, delete and load analysis queries for a credential, each returning its
 * result as a string.
 */
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    public interface IAnalysisQueriesManager
    {
        string Save(ReportParameter filters, ICredential credential);

        string Update(ReportParameter filters, ICredential credential);

        string Delete(int queryId, ICredential credential);

        string Load(ICredential credential);
    }
}
