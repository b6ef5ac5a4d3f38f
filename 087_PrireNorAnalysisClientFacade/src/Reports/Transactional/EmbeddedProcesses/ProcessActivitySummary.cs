using System.Data;
using Prirenor.Injection.Factories;
using Prirenor.Injection.Plugins;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    /// <summary>
    /// Retrieve ProcessActivitySummary report information
    /// </summary>
    [Provider("ProcessActivitySummary")]
    class ProcessActivitySummary : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Holds the result of the regular process report; set only when the filtered process is
        /// not an embedded one.
        /// </summary>
        IModel _model;
        /// <summary>
        /// Holds the result of the embedded-process solver; set only when the filtered process
        /// resolves to an embedded process.
        /// </summary>
        IModel _embedded;

        readonly IQueryResolverFacade _reportFactory;
        readonly IEmbeddedProcessesSolverFacade _embeddedProcessSolverFacade;
        readonly ICaseIdentifierService _caseIdentifierService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessActivitySummary"/> class.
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
        public ProcessActivitySummary(IDatabaseFacadeHelperFactory factory,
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

            // A null lookup means the filtered process is a regular process, so the regular report
            // answers it; otherwise the embedded solver does. Only one of the two fields is filled
            // per call.
            if (_caseIdentifierService.GetEmbeddedProcess(credential, filterParameter.ReportFilters.Process) == null)
            {
                var resolver = _reportFactory.GetInstance("Analytics.Process.ActivitySummary");
                _model = resolver.GetData(parameters, credential);
            }
            else
            {
                var solver = _embeddedProcessSolverFacade.GetInstance("Analytics.Process.ActivitySummary");
                _embedded = solver.GetEmbeddedProcessesInfo(parameters, helper, credential);
            }

            // The data is already gathered into the fields above, so the returned sentence carries
            // no real query.
            return new QuerySentence(";");
        }

        /// <summary>
        /// Builds the model.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        protected override IModel BuildModel(DataTable data)
        {
            // The regular result wins when present. If neither field holds an
            // ActivitySummaryModel, an empty model is returned instead of null.
            var first = _model as ActivitySummaryModel;
            var second = _embedded as ActivitySummaryModel;

            if (first != null)
                return first;

            first = new ActivitySummaryModel();

            return second ?? first;
        }

        /// <summary>
        /// Gets the details query.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="helper">The helper.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, PrireNor.Defs.ICredential credential)
        {
            // A null task id in the detail-list filter selects the regular detail list; any task
            // id routes to the embedded solver. Embedded and Task must be non-null, or this
            // throws.
            return ((FilterParameter) parameters).ReportFilters.DetailList.Embedded.Task.Id == null
                ? _reportFactory.GetInstance("Analytics.Process.ActivitySummary").GetDetails(parameters, credential)
                : _embeddedProcessSolverFacade.GetInstance("Analytics.Process.ActivitySummary").GetEmbeddedDetailList(parameters, helper, credential);
        }

        #endregion
    }
}
