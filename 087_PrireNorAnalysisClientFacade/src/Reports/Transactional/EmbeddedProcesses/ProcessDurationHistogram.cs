/*
 * Serves the process duration histogram by delegating. GetQuery asks the case identifier service
 * whether the process has embedded processes. It then runs either the plain duration histogram
 * resolver or the embedded-process solver and keeps the result in a field. It returns a bare ";"
 * sentence, and BuildModel ignores the table it receives. BuildModel returns the stored model,
 * else the embedded one, else an empty DurationHistogramModel.
 */
namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    using PrireNor.Analysis.ClientFacade.Reports.Transactional;
    using PrireNor.Defs;
    using System.Data;

    internal class ProcessDurationHistogram : QueryResolverBase, IQueryResolver
    {
        private IModel _model;

        private IModel _embedded;
        
        private readonly IQueryResolverFacade _reportFactory;
        private readonly IEmbeddedProcessesSolverFacade _embeddedProcessSolverFacade;
        private readonly ICaseIdentifierService _caseIdentifierService;

        public ProcessDurationHistogram(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, ICustomizedColumnService customizedColumnService, IQueryResolverFacade reportFactory, IEmbeddedProcessesSolverFacade embeddedProcessSolverFacade, ICaseIdentifierService caseIdentifierService)
            : base (factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            this._reportFactory = reportFactory;
            this._embeddedProcessSolverFacade = embeddedProcessSolverFacade;
            this._caseIdentifierService = caseIdentifierService;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filters = (FilterParameter)parameters;
            var embeddedCases = _caseIdentifierService.GetEmbeddedProcess(credential, filters.ReportFilters.Process);

            // A null answer means no embedded cases, so the standard resolver produces the whole
            // model.
            if (embeddedCases == null)
            {
                var resolver = this._reportFactory.GetInstance("Analytics.Process.DurationHistogram");
                this._model = resolver.GetData(parameters, credential);
            }
            else
            {
                var solver = this._embeddedProcessSolverFacade.GetInstance("Analytics.Process.DurationHistogram");
                _embedded = solver.GetEmbeddedProcessesInfo(parameters, helper, credential);
            }

            return new QuerySentence(";");
        }

        protected override IModel BuildModel(DataTable data)
        {
            var model = this._model as DurationHistogramModel;
            var embedded = this._embedded as DurationHistogramModel;
            // The as casts yield null for any other model type, so a result that is not a
            // DurationHistogramModel falls through to the next option.
            return model != null ? model : embedded == null ? new DurationHistogramModel() : embedded;
        }
    }
}
