using System.Data;
using PrireNor.Defs;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class QueryManager : IQueryResolverManager
    {
        private readonly IQueryResolverFacade _factory;
        private readonly IExcelFileHelper _excelFileHelper;
        private readonly ICaseListHelper _caseListHelper;
        public QueryManager(IQueryResolverFacade factory, IExcelFileHelper excelFileHelper, ICaseListHelper caseListHelper)
        {
            _factory = factory;
            _excelFileHelper = excelFileHelper;
            _caseListHelper = caseListHelper;
        }

        /// <summary>
        /// Method to get a report in json format.
        /// </summary>
        /// <param name="reportType">Report type ID.</param>
        /// <param name="reportParameters">Filters received to bulk.</param>
        /// <param name="credential">Credential object</param>
        /// <returns></returns>
        public string GetData(string reportType, IQueryParams reportParameters, ICredential credential)
        {
            var resolver = _factory.GetInstance(reportType);
            // The resolver's result is serialized as compact JSON, so the model's JsonProperty
            // names form the output contract.
            var serializeObject = JsonConvert.SerializeObject(resolver.GetData(reportParameters, credential), Formatting.None);
            return serializeObject;
        }

        /// <summary>
        /// Method to get report details in json format.
        /// </summary>
        /// <param name="reportType">Details Report type ID.</param>
        /// <param name="reportParameters">Filters received to bulk.</param>
        /// <param name="credential">Credential object</param>
        /// <returns></returns>
        public string GetDetails(string reportType, IQueryParams reportParameters, ICredential credential)
        {
            var resolver = _factory.GetInstance(reportType);
            var serializeObject = JsonConvert.SerializeObject(resolver.GetDetails(reportParameters, credential), Formatting.None);
            return serializeObject;
        }

        /// <summary>
        /// Gets the details data from report
        /// </summary>
        /// <param name="parameters">Filters received to bulk</param>
        /// <param name="credential">Credential object</param>
        /// <returns>Details report data</returns>
        public DataSet GetDetailsData(string parameters, ICredential credential)
        {
            var filter = new FilterParameter(parameters);
            // The resolver is picked by the detail list report name inside the filter, not by a
            // separate report type argument.
            var resolver = _factory.GetInstance(filter.ReportFilters.DetailList.ReportName);
            var table = resolver.GetDetails(filter, credential);
            return table;
        }

        /// <summary>
        /// Get the details list with format
        /// </summary>
        public string GetDetailListTable(string parameters, ICredential credential)
        {
            var newFilter = new FilterParameter(parameters);
            var resolver = _factory.GetInstance(newFilter.ReportFilters.DetailList.ReportName);
            var table = resolver.GetDetails(newFilter, credential);

            // The case list helper formats the rows for display before they are serialized.
            var result = _caseListHelper.BuildModel(table, credential, newFilter.ReportFilters.DetailList.ReportName);

            var serializeObject = JsonConvert.SerializeObject(result, Formatting.None);
            return serializeObject;
        }

        public byte[] GetDetailListExcel(string parameters, ICredential credential)
        {
            var newFilter = new FilterParameter(parameters);
            var resolver = _factory.GetInstance(newFilter.ReportFilters.DetailList.ReportName);
            var table = resolver.GetDetails(newFilter, credential);

            // The same detail rows as GetDetailListTable are fetched, but they are rendered as an
            // Excel byte array.
            return _excelFileHelper.GetDetailLisExcelFile(table, newFilter.ReportFilters.DetailList.ReportName);
        }
    }
}
