/*
 * Produces an Excel file as bytes for a named report, its filter parameters and a credential.
 */
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    public interface IReportToExcelManager
    {
        byte[] GetExcelFile(string reportName, FilterParameter jsonResult, ICredential credential);
    }
}
