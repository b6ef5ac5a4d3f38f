/*
 * Serves the case status report for the selected process, choosing between the regular resolver
 * and the embedded-process solver. GetQuery asks the case identifier service whether the filter's
 * process is embedded and stores the matching result in _model or _embedded. BuildModel reads
 * those fields, so it only has data after GetQuery has run on the same instance. GetDetailsQuery
 * routes detail requests by whether the filter carries a task id.
 */
using System.Data;
using Prirenor.Injection.Factories;
using Prirenor.Injection.Plugins;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    using PrireNor.Analysis.ClientFacade;

    /// <summary>
    /// Retrieve ProcessCaseStatus report information
    /// </summary>
    [Provider("ProcessCaseStatus")]
    class ProcessCaseStatus : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Set only on the regular path; it stays null when the process is embedded.
        /// </summary>
        IModel _model;
        /// <summary>
        /// Set only on the embedded path; BuildModel reads it as a BamEmbeddedProcessesModel.
        /// </summary>
        IModel _embedded;

        readonly IQueryResolverFacade _reportFactory;
        readonly IEmbeddedProcessesSolverFacade _embeddedProcessSolverFacade;
        readonly ICaseIdentifierService _caseIdentifierService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessCaseStatus"/> class.
        /// </summary>
        /// <param name="factory">Database Factory</param>
        /// <param name="manager">Localization Manager instance</param>
        /// <param name="authorizationManager">Authorization manager</param>
        /// <param name="dimensionSolver">Dimension solver</param>
        /// <param name="detailListFactory">DetailList Factory plugin</param>
        /// <param name="customizedColumnService">customized Column query Service</param>
        /// <param name="reportFactory">The report factory.</param>
        /// <param name="embeddedProcessSolverFacade">The embedded process solver facade.</param>
        /// <param name="caseIdentifierService">The case identifier service.</param>
        public ProcessCaseStatus(IDatabaseFacadeHelperFactory
            factory,
            ILocalizationManager manager,
            IAuthorizationManager authorizationManager,
            IFilterDimensionManager dimensionSolver,
            IDetailListFactory detailListFactory,
            ICustomizedColumnService customizedColumnService,
            IQueryResolverFacade reportFactory,
            IEmbeddedProcessesSolverFacade embeddedProcessSolverFacade,
            ICaseIdentifierService caseIdentifierService)
            : base(factory, manager, authorizationManager, dimensionSolver, detailListFactory, customizedColumnService)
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

            // A null result means the process is not embedded, so only the regular resolver runs.
            // Each call assigns exactly one of the two fields.
            if (_caseIdentifierService.GetEmbeddedProcess(credential, filterParameter.ReportFilters.Process) == null)
            {
                var resolver = _reportFactory.GetInstance("BAM.Process.CaseStatus");
                _model = resolver.GetData(parameters, credential);
            }
            else
            {
                var solver = _embeddedProcessSolverFacade.GetInstance("BAM.Process.CaseStatus");
                _embedded = solver.GetEmbeddedProcessesInfo(parameters, helper, credential);
            }

            // The returned statement is only ";", because the data has already been gathered into
            // the fields above.
            return new QuerySentence(";");
        }

        /// <summary>
        /// Builds the model.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        protected override IModel BuildModel(DataTable data)
        {
            // Each as cast yields null for a missing result or a different model type, and that
            // null falls through to the cases below.
            var first = _model as ProcessModel;
            var second = _embedded as BamEmbeddedProcessesModel;

            if (first != null)
                return first;

            // From here the method returns a ProcessModel in every case, never null, even when
            // neither field was filled.
            first = new ProcessModel();

            if (second == null)
                return first;

            // Only the first embedded entry is used; with no entries, the empty model is returned.
            // For example, a list of two entries contributes only entry 0's on-risk, on-time and
            // overdue values.
            if (second.List.Count > 0)
            {
                var model = second.List[0];
                first.Onrisk = model.Model.Onrisk;
                first.Ontime = model.Model.Ontime;
                first.Overdue = model.Model.Overdue;
                // Marks the model as embedded and records the task guid and id, with the entry's
                // process id as the parent.
                first.Embedded = new EmbeddedInfo { Embedded = true, TaskGuid = model.EmbeddedProcess.TaskGuid, TaskId = model.EmbeddedProcess.TaskId, ParentProcessId = model.Model.ProcessId };
            }
            
            return first;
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
            // A null task id sends the request to the regular report's details. Any other id goes
            // to the embedded solver's detail list for that task.
            return ((FilterParameter)parameters).ReportFilters.DetailList.Embedded.Task.Id == null
                ? _reportFactory.GetInstance("BAM.Process.CaseStatus").GetDetails(parameters, credential)
                : _embeddedProcessSolverFacade.GetInstance("BAM.Process.CaseStatus").GetEmbeddedDetailList(parameters, helper, credential);
        }

        #endregion
    }
}
