/*
 * Report service contract whose members have the same signatures as IQueryResolverManager: data
 * and details by report type, plus detail list output from string filters as a DataSet, a table
 * string or Excel bytes.
 */
using System.Data;
using PrireNor.Analysis.ClientFacade.Reports;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.ReportsKeyFacade
{
    /// <summary>
    /// Interface to define the service implementations for reports
    /// </summary>
    public interface IReportsService
    {
        string GetData(string reportType, IQueryParams reportParameters, ICredential credential);

        string GetDetails(string reportType, IQueryParams reportParameters, ICredential credential);

        DataSet GetDetailsData(string filters, ICredential credential);

        string GetDetailListTable(string filters, ICredential credential);

        byte[] GetDetailListExcel(string filters, ICredential credential);
    }
}
