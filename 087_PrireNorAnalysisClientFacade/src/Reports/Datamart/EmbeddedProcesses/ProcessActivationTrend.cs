/*
 * Produces the activation-trend model for a process, whether the process is embedded or not, by
 * delegating to another solver. GetQuery asks the case identifier service whether the filtered
 * process is embedded. For an ordinary process it stores the result of the regular
 * "Analytics.Process.ActivityTrend" report in _model. For an embedded one it stores the embedded
 * solver's result in _embedded. It then returns the dummy sentence ";". BuildModel only reads
 * these fields, so it relies on GetQuery having run first on the same instance; detail lists are
 * not supported.
 */
using System;
using System.Data;
using PrireNor.Defs;
using Prirenor.DA.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
    internal class ProcessActivationTrend : QueryResolverBase
    {
        /// <summary>
        /// Exactly one of these two fields is set by each GetQuery call, depending on whether the
        /// process is embedded.
        /// </summary>
        private IModel _model;
        private IModel _embedded;
        private readonly IQueryResolverFacade _reportFactory;
        private readonly IEmbeddedProcessesSolverFacade _embeddedProcessSolverFacade;
        private readonly ICaseIdentifierService _caseIdentifierService;

        public ProcessActivationTrend(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, ICustomizedColumnService customizedColumnService, IQueryResolverFacade reportFactory, IEmbeddedProcessesSolverFacade embeddedProcessSolverFacade, ICaseIdentifierService caseIdentifierService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _reportFactory = reportFactory;
            _embeddedProcessSolverFacade = embeddedProcessSolverFacade;
            _caseIdentifierService = caseIdentifierService;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filterParameter = (FilterParameter)parameters;

            var embeddedParentProcessInfo = _caseIdentifierService.GetEmbeddedProcess(credential, filterParameter.ReportFilters.Process);
            if (embeddedParentProcessInfo == null) //The process is not embedded
            {
                var reportSolver = _reportFactory.GetInstance("Analytics.Process.ActivityTrend");
                _model = reportSolver.GetData(parameters, credential);
            }
            else
            {
                var reportSolver = _embeddedProcessSolverFacade.GetInstance("Analytics.Process.ActivityTrend");
                _embedded = reportSolver.GetEmbeddedProcessesInfo(parameters, helper, credential);
            }
            // The data has already been fetched above, so only a placeholder sentence is handed
            // back to the base pipeline.
            return new QuerySentence(";");
        }

        protected override IModel BuildModel(DataTable data)
        {
            // The "as" casts turn a stored model of any other type into null, which lets the
            // checks below fall through.
            var model = _model as ActivationTrendModel;
            var embeddedModel = _embedded as ActivationTrendModel;
            
            if (model != null)
                return model;

            // When neither stored model is an ActivationTrendModel, this empty model is what the
            // caller receives.
            model = new ActivationTrendModel();

            if (embeddedModel != null) 
                return embeddedModel;

            return model;
        }

        /// <summary>
        /// Activation trend has no detail list, so any detail request ends in
        /// NotSupportedException.
        /// </summary>
        protected override System.Data.DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            throw new NotSupportedException();
        }
    }
}
