/*
 * Entry contract for report data: GetData and GetDetails take a report type string, while the
 * detail list methods take filters as a string and return a DataSet, a table string or Excel
 * bytes.
 */
using System.Data;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    public interface IQueryResolverManager
    {
        string GetData(string reportType, IQueryParams reportParameters, ICredential credential);

        string GetDetails(string reportType, IQueryParams reportParameters, ICredential credential);

        DataSet GetDetailsData(string filters, ICredential credential);

        string GetDetailListTable(string filters, ICredential credential);

        byte[] GetDetailListExcel(string filters, ICredential credential);
    }
}
