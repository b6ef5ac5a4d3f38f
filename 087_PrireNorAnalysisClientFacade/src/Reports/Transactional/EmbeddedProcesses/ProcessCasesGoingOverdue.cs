using System.Data;
using Prirenor.Injection.Factories;
using Prirenor.Injection.Plugins;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    /// <summary>
    /// Retrieve ProcessCasesGoingOverdue report information
    /// </summary>
    [Provider("ProcessCasesGoingOverdue")]
    class ProcessCasesGoingOverdue : QueryResolverBase, IQueryResolver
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
        /// Initializes a new instance of the <see cref="ProcessCasesGoingOverdue"/> class.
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
        public ProcessCasesGoingOverdue(IDatabaseFacadeHelperFactory
            factory,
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
            this._reportFactory = reportFactory;
            this._embeddedProcessSolverFacade = embeddedProcessSolverFacade;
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

            // Report keys here use the "BAM." prefix, not "Analytics.". A null lookup means a
            // regular process.
            if (_caseIdentifierService.GetEmbeddedProcess(credential, filterParameter.ReportFilters.Process) == null)
            {
                var resolver = _reportFactory.GetInstance("BAM.Process.CasesGoingOverdue");
                _model = resolver.GetData(parameters, credential);
            }
            else
            {
                var solver = _embeddedProcessSolverFacade.GetInstance("BAM.Process.CasesGoingOverdue");
                _embedded = solver.GetEmbeddedProcessesInfo(parameters, helper, credential);
            }

            // The results stay in the fields, so this sentence holds no real query.
            return new QuerySentence(";");
        }

        /// <summary>
        /// Builds the model.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        protected override IModel BuildModel(DataTable data)
        {
            // Unlike the siblings, there is no type check and no empty fallback, so this returns
            // null when neither path produced a model.
            return _model ?? _embedded;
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
            // A null task id selects the regular detail list; Embedded and Task must be non-null.
            return ((FilterParameter)parameters).ReportFilters.DetailList.Embedded.Task.Id == null
                ? _reportFactory.GetInstance("BAM.Process.CasesGoingOverdue").GetDetails(parameters, credential)
                : _embeddedProcessSolverFacade.GetInstance("BAM.Process.CasesGoingOverdue").GetEmbeddedDetailList(parameters, helper, credential);
        }

        #endregion
    }
}
