/*
 * Produces the case-duration histogram for a process by delegating to the regular report or to the
 * embedded-process solver. GetQuery decides which one applies, using the case identifier service's
 * embedded lookup for the filtered process. It stores that solver's model in _model or _embedded
 * and returns the dummy sentence ";" to the base pipeline. BuildModel returns the stored model
 * when it is a DurationHistogramModel, preferring the regular one. Detail lists are not available
 * for this report.
 */
using System;
using System.Data;
using PrireNor.Defs;
using Prirenor.DA.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
    internal class ProcessDurationHistogram : QueryResolverBase
    {
        private IModel _model;
        private IModel _embedded;
        private readonly IQueryResolverFacade _reportFactory;
        private readonly IEmbeddedProcessesSolverFacade _embeddedProcessSolverFacade;
        private readonly ICaseIdentifierService _caseIdentifierService;
        
        public ProcessDurationHistogram(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, ICustomizedColumnService customizedColumnService, IQueryResolverFacade reportFactory, IEmbeddedProcessesSolverFacade embeddedProcessSolverFacade, ICaseIdentifierService caseIdentifierService) 
            : base(factory, manager, authManager, dimensionSolver,detailListFactory, customizedColumnService)
        {
            _reportFactory = reportFactory;
            _embeddedProcessSolverFacade = embeddedProcessSolverFacade;
            _caseIdentifierService = caseIdentifierService;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filterParameter = (FilterParameter)parameters;

            // Only a null result counts as not embedded; any returned info selects the embedded
            // solver.
            var embeddedParentProcessInfo = _caseIdentifierService.GetEmbeddedProcess(credential, filterParameter.ReportFilters.Process);
            if (embeddedParentProcessInfo == null) //The process is not embedded
            {
                var reportSolver = _reportFactory.GetInstance("Analytics.Process.DurationHistogram");
                _model = reportSolver.GetData(parameters, credential);
            }
            else
            {
                var reportSolver = _embeddedProcessSolverFacade.GetInstance("Analytics.Process.DurationHistogram");
                _embedded = reportSolver.GetEmbeddedProcessesInfo(parameters, helper, credential);
            }
            // No SQL runs through this sentence; the data was gathered by the delegated solver
            // above.
            return new QuerySentence(";");
        }

        protected override IModel BuildModel(System.Data.DataTable data)
        {
            var model = _model as DurationHistogramModel;
            var embeddedModel = _embedded as DurationHistogramModel;

            if (model != null)
                return model;

            // An empty DurationHistogramModel is returned when neither stored model has the
            // expected type.
            model = new DurationHistogramModel();

            if (embeddedModel != null) 
                return embeddedModel;

            return model;
        }

        /// <summary>
        /// Histogram bars have no drill-down here, so every detail request throws
        /// NotSupportedException.
        /// </summary>
        protected override System.Data.DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            throw new NotSupportedException();
        }
    }
}
