/*
 * Produces the cycle-time summary and its detail list for a process, delegating to either the
 * regular report or the embedded-process solver. GetQuery checks, through the case identifier
 * service, whether the filtered process is embedded. It runs the matching
 * "Analytics.Process.CycleTimeSummary" solver, caches the resulting model, and returns the dummy
 * sentence ";". BuildModel returns the cached model if it is a CycleTimeModel and otherwise an
 * empty one. GetDetailsQuery picks its source from whether the detail-list filter carries an
 * embedded task id.
 */
using System.Data;
using PrireNor.Defs;
using Prirenor.DA.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
    internal class ProcessCycleTimeSummary : QueryResolverBase
    {
        private IModel _model;
        private IModel _embedded;
        private readonly IQueryResolverFacade _reportFactory;
        private readonly IEmbeddedProcessesSolverFacade _embeddedProcessSolverFacade;
        private readonly ICaseIdentifierService _caseIdentifierService;

        public ProcessCycleTimeSummary(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, ICustomizedColumnService customizedColumnService, IQueryResolverFacade reportFactory, IEmbeddedProcessesSolverFacade embeddedProcessSolverFacade, ICaseIdentifierService caseIdentifierService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _reportFactory = reportFactory;
            _embeddedProcessSolverFacade = embeddedProcessSolverFacade;
            _caseIdentifierService = caseIdentifierService;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filterParameter = (FilterParameter)parameters;

            // The embedded lookup uses the report's process filter together with the caller's
            // credential.
            var embeddedParentProcessInfo = _caseIdentifierService.GetEmbeddedProcess(credential, filterParameter.ReportFilters.Process);
            if (embeddedParentProcessInfo == null) //The process is not embedded
            {
                var reportSolver = _reportFactory.GetInstance("Analytics.Process.CycleTimeSummary");
                // The regular solver is given only the parameters and credential, while the
                // embedded solver below also receives the database helper.
                _model = reportSolver.GetData(parameters, credential);
            }
            else
            {
                var reportSolver = _embeddedProcessSolverFacade.GetInstance("Analytics.Process.CycleTimeSummary");
                _embedded = reportSolver.GetEmbeddedProcessesInfo(parameters, helper, credential);
            }
            return new QuerySentence(";");
        }

        protected override IModel BuildModel(DataTable data)
        {
            // A cached model that is not a CycleTimeModel becomes null here and is skipped.
            var model = _model as CycleTimeModel;
            var embeddedModel = _embedded as CycleTimeModel;
            if (model != null)
                return model;

            // This empty CycleTimeModel is the fallback when neither cached field holds that type.
            model = new CycleTimeModel();

            if (embeddedModel != null) 
                return embeddedModel;

            return model;
        }

        protected override System.Data.DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filterParameter = (FilterParameter)parameters;

            // A null task id sends the request to the regular report's detail list; any value,
            // including zero, goes to the embedded solver.
            if (filterParameter.ReportFilters.DetailList.Embedded.Task.Id == null)
            {
                var reportSolver = _reportFactory.GetInstance("Analytics.Process.CycleTimeSummary");
                return reportSolver.GetDetails(parameters, credential);
            }
            else
            {
                var reportSolver = _embeddedProcessSolverFacade.GetInstance("Analytics.Process.CycleTimeSummary");
                // The embedded detail list is returned as the solver builds it, with no further
                // shaping here.
                return reportSolver.GetEmbeddedDetailList(parameters, helper, credential);
            }
        }
    }
}
