/*
 * Produces the activity summary for a process and its case detail list, choosing between the
 * regular and the embedded-process solvers. GetQuery runs the real report up front, based on
 * whether the case identifier service finds the filtered process embedded. It caches the model in
 * _model or _embedded and returns the dummy sentence ";". BuildModel then returns whichever cached
 * model is an ActivitySummaryModel. GetDetailsQuery makes its own choice from the detail-list
 * filter instead: with no embedded task id it uses the regular report's details, and otherwise it
 * uses the embedded solver's detail list.
 */
using System.Data;
using PrireNor.Defs;
using Prirenor.DA.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
    internal class ProcessActivitySummary : QueryResolverBase
    {
        private IModel _model;
        private IModel _embedded;
        private readonly IQueryResolverFacade _reportFactory;
        private readonly IEmbeddedProcessesSolverFacade _embeddedProcessSolverFacade;
        private readonly ICaseIdentifierService _caseIdentifierService;

        public ProcessActivitySummary(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, ICustomizedColumnService customizedColumnService, IQueryResolverFacade reportFactory, IEmbeddedProcessesSolverFacade embeddedProcessSolverFacade, ICaseIdentifierService caseIdentifierService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _reportFactory = reportFactory;
            _embeddedProcessSolverFacade = embeddedProcessSolverFacade;
            _caseIdentifierService = caseIdentifierService;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filterParameter = (FilterParameter)parameters;

            // A null result means the filtered process is not embedded, so the regular report is
            // used.
            var embeddedParentProcessInfo = _caseIdentifierService.GetEmbeddedProcess(credential, filterParameter.ReportFilters.Process);
            if (embeddedParentProcessInfo == null) //The process is not embedded
            {
                var reportSolver = _reportFactory.GetInstance("Analytics.Process.ActivitySummary");
                _model = reportSolver.GetData(parameters, credential);
            }
            else
            {
                var reportSolver = _embeddedProcessSolverFacade.GetInstance("Analytics.Process.ActivitySummary");
                _embedded = reportSolver.GetEmbeddedProcessesInfo(parameters, helper, credential);
            }
            // The model is already cached in a field, so this sentence is only a placeholder for
            // the base class.
            return new QuerySentence(";");
        }

        protected override IModel BuildModel(DataTable data)
        {
            // The ordinary model is checked first; for example, if both fields held an
            // ActivitySummaryModel, _model would win.
            var model = _model as ActivitySummaryModel;
            var embeddedModel = _embedded as ActivitySummaryModel;
            if (model != null)
                return model;

            // This empty ActivitySummaryModel is returned only when neither cached field holds
            // that type.
            model = new ActivitySummaryModel();

            if (embeddedModel != null) 
                return embeddedModel;

            return model;
        }

        protected override System.Data.DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filterParameter = (FilterParameter)parameters;

            // This decision rests on the detail-list task id, not on the case identifier lookup
            // used in GetQuery. The two paths can therefore differ for the same process.
            if (filterParameter.ReportFilters.DetailList.Embedded.Task.Id == null)
            {
                var reportSolver = _reportFactory.GetInstance("Analytics.Process.ActivitySummary");
                return reportSolver.GetDetails(parameters, credential);
            }
            else
            {
                var reportSolver = _embeddedProcessSolverFacade.GetInstance("Analytics.Process.ActivitySummary");
                // For AnalyticsProcessActivationRanking-style solvers, this runs a task-filtered
                // case query over open and closed data.
                return reportSolver.GetEmbeddedDetailList(parameters, helper, credential);
            }

        }
    }
}
