/*
 * Serves report requests by choosing a query resolver through the injected factory and shaping its
 * output for the caller. GetData and GetDetails take the report type as an argument and return
 * compact JSON. The three detail-list methods instead parse a raw parameter string into a
 * FilterParameter and read the report name from its DetailList filter. From the same details data
 * they return a DataSet, a JSON case-list model built by the case list helper, or an Excel file
 * built by the Excel helper.
 */
using System.Data;
using PrireNor.Defs;
using Prirenor.Injection.Factories;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    internal class EmbeddedProcessesQueryManager : IQueryResolverManager
    {
        private readonly IEmbeddedProcessesQueryResolverFacade _factory;
        private readonly IExcelFileHelper _excelFileHelper;
        private readonly ICaseListHelper _caseListHelper;
        
        public EmbeddedProcessesQueryManager(
			IEmbeddedProcessesQueryResolverFacade factory, 
			IExcelFileHelper excelFileHelper, 
			ICaseListHelper caseListHelper)
        {
            _factory = factory;
            _excelFileHelper = excelFileHelper;
            _caseListHelper = caseListHelper;
        }

        public string GetData(string reportType, IQueryParams reportParameters, ICredential credential)
        {
            var query = _factory.GetInstance(reportType);
            var modelData = query.GetData(reportParameters, credential);
            // Formatting.None writes the JSON without indentation or line breaks.
            return JsonConvert.SerializeObject(modelData, Formatting.None);
        }

        public string GetDetails(string reportType, IQueryParams reportParameters, ICredential credential)
        {
            var query = _factory.GetInstance(reportType);
            var modelData = query.GetDetails(reportParameters, credential);
            return JsonConvert.SerializeObject(modelData, Formatting.None);
        }

        public DataSet GetDetailsData(string parameters, ICredential credential)
        {
            // The report key comes from the parsed parameters, so a parameter string whose
            // DetailList.ReportName is not a factory key cannot be resolved.
            var info = new FilterParameter(parameters);
            var query = _factory.GetInstance(info.ReportFilters.DetailList.ReportName);
            return query.GetDetails(info, credential);
        }

        public string GetDetailListTable(string parameters, ICredential credential)
        {
            var info = new FilterParameter(parameters);
            var query = _factory.GetInstance(info.ReportFilters.DetailList.ReportName);
            var data = query.GetDetails(info, credential);
            // The report name is passed on as well, so the case list helper shapes the model for
            // that specific report.
            var model =_caseListHelper.BuildModel(data, credential, info.ReportFilters.DetailList.ReportName);
            return JsonConvert.SerializeObject(model, Formatting.None);
        }

        public byte[] GetDetailListExcel(string parameters, ICredential credential)
        {
            var info = new FilterParameter(parameters);
            var query = _factory.GetInstance(info.ReportFilters.DetailList.ReportName);
            var data = query.GetDetails(info, credential);
            // The same details data as GetDetailsData, handed with the report name to the Excel
            // helper, which produces the file bytes.
            return _excelFileHelper.GetDetailLisExcelFile(data, info.ReportFilters.DetailList.ReportName);
        }
    }
}
