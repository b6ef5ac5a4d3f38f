using System.Data;
using Prirenor.Injection.Factories;
using Prirenor.Injection.Plugins;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    /// <summary>
    /// Retrieve ProcessActivationTrend report information
    /// </summary>
    [Provider("ProcessActivationTrend")]
    class ProcessActivationTrend : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Filled only on the regular-process path of GetQuery.
        /// </summary>
        IModel _model;
        /// <summary>
        /// Filled only on the embedded-process path of GetQuery.
        /// </summary>
        IModel _embedded;

        readonly IQueryResolverFacade _reportFactory;
        readonly IEmbeddedProcessesSolverFacade _embeddedProcessSolverFacade;
        readonly ICaseIdentifierService _caseIdentifierService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessActivationTrend"/> class.
        /// </summary>
        /// <param name="factory">Database Factory</param>
        /// <param name="manager">Localization Manager instance</param>
        /// <param name="authManager">Authorization manager</param>
        /// <param name="dimensionSolver">Dimension solver</param>
        /// <param name="detailListFactory">DetailList Factory plugin</param>
        /// <param name="customizedColumnService">customized Column query Service</param>
        /// <param name="reportFactory">The report factory.</param>
        /// <param name="embeddedProcessSolverFacade">The embedded process solver facade.</param>
        /// <param name="caseIdentifierService">The case identifier service.</param>
        public ProcessActivationTrend(IDatabaseFacadeHelperFactory factory,
            ILocalizationManager manager,
            IAuthorizationManager authManager,
            IFilterDimensionManager dimensionSolver,
            IDetailListFactory detailListFactory,
            ICustomizedColumnService customizedColumnService,
            IQueryResolverFacade reportFactory,
            IEmbeddedProcessesSolverFacade embeddedProcessSolverFacade,
            ICaseIdentifierService caseIdentifierService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _reportFactory = reportFactory;
            _embeddedProcessSolverFacade = embeddedProcessSolverFacade;
            _caseIdentifierService = caseIdentifierService;
        }

        #region IQueryResolver Members

        /// <summary>
        /// Gets the query.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="helper">The helper.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, PrireNor.Defs.ICredential credential)
        {
            var filterParameter = (FilterParameter)parameters;

            // Only one path runs per call: a null embedded-process lookup uses the regular trend
            // report, otherwise the embedded solver.
            if (_caseIdentifierService.GetEmbeddedProcess(credential, filterParameter.ReportFilters.Process) == null)
            {
                var resolver = _reportFactory.GetInstance("Analytics.Process.ActivityTrend");
                _model = resolver.GetData(parameters, credential);
            }
            else
            {
                var solver = _embeddedProcessSolverFacade.GetInstance("Analytics.Process.ActivityTrend");
                _embedded = solver.GetEmbeddedProcessesInfo(parameters, helper, credential);
            }

            // Results live in the fields, so this sentence does no work of its own.
            return new QuerySentence(";");
        }

        /// <summary>
        /// Builds the model.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        protected override IModel BuildModel(DataTable data)
        {
            // The regular result is preferred, then the embedded one; with neither, an empty
            // ActivationTrendModel is returned rather than null.
            var first = _model as ActivationTrendModel;
            var second = _embedded as ActivationTrendModel;

            if (first != null)
                return first;

            first = new ActivationTrendModel();

            return second ?? first;
        }

        #endregion
    }
}
