/*
 * Serves report data to callers as JSON, an Excel file or a DataSet, choosing the report resolver
 * by name through IQueryResolverFacade. GetData and GetDetails take the report type and already
 * parsed parameters directly. The three detail-list methods parse a parameter string into a
 * FilterParameter and take the report name from its DetailList section. They then pass the
 * resolver's DataSet to the case-list helper, to the Excel helper, or back to the caller
 * unchanged.
 */
using PrireNor.Defs;
using Newtonsoft.Json;
using PrireNor.Analysis.ClientFacade.Reports;
using System.Data;
using LanguageExt;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart
{
    class InlineDataMartQueryManager : IQueryResolverManager
    {
        private readonly IQueryResolverFacade     _factory;
        private readonly IExcelFileHelper         _excelFileHelper;
        private readonly ICaseListHelper          _caseListHelper;

        public InlineDataMartQueryManager(IQueryResolverFacade factory, IExcelFileHelper excelFileHelper, ICaseListHelper caseListHelper)
        {
            _factory = factory;
            _excelFileHelper = excelFileHelper;
            _caseListHelper = caseListHelper;
        }
        public string GetData(string reportType, IQueryParams reportParameters, ICredential credential)
        {
            IQueryResolver reportResolver = _factory.GetInstance(reportType);
            IModel data = reportResolver.GetData(reportParameters, credential);
            // The model is serialized as-is with Json.NET, so its public properties become the
            // JSON fields.
            string result = JsonConvert.SerializeObject(data);
            return result;
        }

        public string GetDetails(string reportType, IQueryParams reportParameters, ICredential credential)
        {
            IQueryResolver reportResolver = _factory.GetInstance(reportType);
            DataSet data = reportResolver.GetDetails(reportParameters, credential);
            // Json.NET writes a DataSet as an object holding one array of row objects per table.
            string result = JsonConvert.SerializeObject(data);
            return result;
        }

        public DataSet GetDetailsData(string parameters, ICredential credential)
        {
            // The raw string has to be parsed into a FilterParameter before the report name can be
            // read from it.
            FilterParameter filters = new FilterParameter(parameters);

            IQueryResolver reportResolver = _factory.GetInstance(filters.ReportFilters.DetailList.ReportName);
            var dataSet = reportResolver.GetDetails(filters, credential);

            return dataSet;
        }

        public string GetDetailListTable(string parameters, ICredential credential)
        {
            FilterParameter filters = new FilterParameter(parameters);

            IQueryResolver reportResolver = _factory.GetInstance(filters.ReportFilters.DetailList.ReportName);
            var dataSet = reportResolver.GetDetails(filters, credential);

            // The case-list helper receives the same report name that chose the resolver.
            var result = _caseListHelper.BuildModel(dataSet, credential, filters.ReportFilters.DetailList.ReportName);
            var json = JsonConvert.SerializeObject(result);
            
            return json;
        }
        public byte[] GetDetailListExcel(string parameters, ICredential credential)
        {
            FilterParameter filters = new FilterParameter(parameters);

            IQueryResolver reportResolver = _factory.GetInstance(filters.ReportFilters.DetailList.ReportName);
            var dataSet = reportResolver.GetDetails(filters, credential);

            // The Excel helper receives the resolver's DataSet and the report name, and its bytes
            // are returned unchanged.
            var result = _excelFileHelper.GetDetailLisExcelFile(dataSet, filters.ReportFilters.DetailList.ReportName);

            return result;
        }
    }
}
