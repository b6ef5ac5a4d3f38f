using System.Data;
using Prirenor.Injection.Factories;
using Prirenor.Injection.Plugins;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    /// <summary>
    /// Retrieve ProcessCycleTimeSummary report information
    /// </summary>
    [Provider("ProcessCycleTimeSummary")]
    class ProcessCycleTimeSummary : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Filled only when the filtered process is not embedded.
        /// </summary>
        IModel _model;
        /// <summary>
        /// Filled only when the filtered process is embedded.
        /// </summary>
        IModel _embedded;

        readonly IQueryResolverFacade _reportFactory;
        readonly IEmbeddedProcessesSolverFacade _embeddedProcessSolverFacade;
        readonly ICaseIdentifierService _caseIdentifierService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessCycleTimeSummary"/> class.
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
        public ProcessCycleTimeSummary(IDatabaseFacadeHelperFactory 
            factory, 
            ILocalizationManager manager, 
            IAuthorizationManager authManager, 
            IFilterDimensionManager dimensionSolver, 
            IDetailListFactory detailListFactory, 
            ICustomizedColumnService customizedColumnService,
            IQueryResolverFacade reportFactory,
            IEmbeddedProcessesSolverFacade embeddedProcessSolverFacade,
            ICaseIdentifierService caseIdentifierService) : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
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

            // A null embedded-process lookup selects the regular cycle-time report; otherwise the
            // embedded solver runs. Only one field is set.
            if (_caseIdentifierService.GetEmbeddedProcess(credential, filterParameter.ReportFilters.Process) == null)
            {
                var resolver = _reportFactory.GetInstance("Analytics.Process.CycleTimeSummary");
                _model = resolver.GetData(parameters, credential);
            }
            else
            {
                var solver = _embeddedProcessSolverFacade.GetInstance("Analytics.Process.CycleTimeSummary");
                _embedded = solver.GetEmbeddedProcessesInfo(parameters, helper, credential);
            }

            // The data is held in the fields; this sentence is only a placeholder statement.
            return new QuerySentence(";");
        }

        /// <summary>
        /// Builds the model.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        protected override IModel BuildModel(DataTable data)
        {
            // The regular model is preferred; with neither result, an empty CycleTimeModel avoids
            // returning null.
            var first = _model as CycleTimeModel;
            var second = _embedded as CycleTimeModel;

            if (first != null)
                return first;

            first = new CycleTimeModel();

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
            // The branch depends on whether Task or its Id is null.
            return   ((FilterParameter)parameters).ReportFilters.DetailList.Embedded.Task?.Id == null
                ? _reportFactory.GetInstance("Analytics.Process.CycleTimeSummary").GetDetails(parameters, credential)
                : _embeddedProcessSolverFacade.GetInstance("Analytics.Process.CycleTimeSummary").GetEmbeddedDetailList(parameters, helper, credential);
        }

        #endregion
    }
}
