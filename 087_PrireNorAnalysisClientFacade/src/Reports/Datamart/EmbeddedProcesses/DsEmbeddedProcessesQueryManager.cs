/*
 * Exposes the embedded-process reports through string report keys, turning each resolver's output
 * into JSON, a DataSet or an Excel file. Every method first resolves a query resolver from the
 * injected factory. GetData and GetDetails take the key as an argument. The three detail-list
 * methods instead parse a raw parameter string into a FilterParameter and use its
 * DetailList.ReportName as the key. The detail-list methods share the same GetDetails call and
 * differ only in how they shape the returned DataSet.
 */
using PrireNor.Defs;
using Newtonsoft.Json;
using System.Data;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
    internal class DsEmbeddedProcessesQueryManager : IQueryResolverManager
    {
        private readonly IDsEmbeddedProcessesQueryResolverFacade _factory;
        private readonly IExcelFileHelper _excelFileHelper;
        private readonly ICaseListHelper _caseListHelper;

        public DsEmbeddedProcessesQueryManager(IDsEmbeddedProcessesQueryResolverFacade factory, IExcelFileHelper excelFileHelper, ICaseListHelper caseListHelper)
        {
            _factory = factory;
            _excelFileHelper = excelFileHelper;
            _caseListHelper = caseListHelper;
        }

        /// <summary>
        /// The model returned by the resolver is serialized as-is with Json.NET, so its public
        /// shape is the JSON contract.
        /// </summary>
        public string GetData(string reportType, IQueryParams reportParameters, ICredential credential)
        {
            var report = _factory.GetInstance(reportType);
            return JsonConvert.SerializeObject(report.GetData(reportParameters, credential));
        }

        public string GetDetails(string reportType, IQueryParams reportParameters, ICredential credential)
        {
            var report = _factory.GetInstance(reportType);
            return JsonConvert.SerializeObject(report.GetDetails(reportParameters, credential));
        }

        /// <summary>
        /// The string is parsed by the FilterParameter constructor. The report name inside it both
        /// selects the resolver and travels along with the filters.
        /// </summary>
        public DataSet GetDetailsData(string parameters, ICredential credential)
        {
            var filterParameter = new FilterParameter(parameters);
            var reportFactory = _factory.GetInstance(filterParameter.ReportFilters.DetailList.ReportName);
            return reportFactory.GetDetails(filterParameter, credential);
        }

        /// <summary>
        /// The case list helper turns the raw details into a table model for that report name
        /// before serialization.
        /// </summary>
        public string GetDetailListTable(string parameters, ICredential credential)
        {
            var filterParameter = new FilterParameter(parameters);
            var reportFactory = _factory.GetInstance(filterParameter.ReportFilters.DetailList.ReportName);
            var details = reportFactory.GetDetails(filterParameter, credential);
            return JsonConvert.SerializeObject(_caseListHelper.BuildModel(details, credential, filterParameter.ReportFilters.DetailList.ReportName));
        }

        /// <summary>
        /// Same lookup and detail query as GetDetailsData, but the DataSet is rendered to Excel
        /// bytes for the report name.
        /// </summary>
        public byte[] GetDetailListExcel(string parameters, ICredential credential)
        {
            var filterParameter = new FilterParameter(parameters);
            var reportFactory = _factory.GetInstance(filterParameter.ReportFilters.DetailList.ReportName);
            var details = reportFactory.GetDetails(filterParameter, credential);
            return _excelFileHelper.GetDetailLisExcelFile(details, filterParameter.ReportFilters.DetailList.ReportName);
        }
    }
}
