using System.Data;
using Prirenor.Injection.Factories;
using Prirenor.Injection.Plugins;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    /// <summary>
    /// Retrieve ProcessActivationRanking report information
    /// </summary>
    [Provider("ProcessActivationRanking")]
    class ProcessActivationRanking : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Regular ranking rows; unlike the sibling reports, both fields are always filled here.
        /// </summary>
        IModel _model;
        /// <summary>
        /// Expected to be a ProcessesRankingModel holding one entry per embedded process that had
        /// cases.
        /// </summary>
        IModel _embedded;

        readonly IQueryResolverFacade _reportFactory;
        readonly IEmbeddedProcessesSolverFacade _embeddedProcessSolverFacade;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessActivationRanking"/> class.
        /// </summary>
        /// <param name="factory">Database Factory</param>
        /// <param name="manager">Localization Manager instance</param>
        /// <param name="authManager">Authorization manager</param>
        /// <param name="dimensionSolver">Dimension solver</param>
        /// <param name="detailListFactory">DetailList Factory plugin</param>
        /// <param name="customizedColumnService">customized Column query Service</param>
        /// <param name="reportFactory">The report factory.</param>
        /// <param name="embeddedProcessSolverFacade">The embedded process solver facade.</param>
        public ProcessActivationRanking(IDatabaseFacadeHelperFactory factory,
            ILocalizationManager manager,
            IAuthorizationManager authManager,
            IFilterDimensionManager dimensionSolver,
            IDetailListFactory detailListFactory,
            ICustomizedColumnService customizedColumnService,
            IQueryResolverFacade reportFactory,
            IEmbeddedProcessesSolverFacade embeddedProcessSolverFacade)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _reportFactory = reportFactory;
            _embeddedProcessSolverFacade = embeddedProcessSolverFacade;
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
            // Both reports run on every call, because the final ranking merges embedded processes
            // into the regular list.
            var solver = _embeddedProcessSolverFacade.GetInstance("Analytics.Process.ActivationRanking");   
            var resolver = _reportFactory.GetInstance("Analytics.Process.ActivationRanking");
            _model = resolver.GetData(parameters, credential);
            // Runs after the regular report; the merge in BuildModel needs both results.
            _embedded = solver.GetEmbeddedProcessesInfo(parameters, helper, credential);

            // The merged data is kept in the fields, so the returned sentence carries no real
            // query.
            return new QuerySentence(";");
        }

        /// <summary>
        /// Builds the model.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        protected override IModel BuildModel(DataTable data)
        {
            var normalList = _model as ActivationRankingModel;
            var embeddedList = _embedded as ProcessesRankingModel;

            // If either result has an unexpected type, the report yields null instead of a partial
            // ranking.
            if (normalList == null || embeddedList == null)
                return null;

            foreach (var info in embeddedList.List)
            {
                // A regular row matches an embedded entry when its Id equals the embedded workflow
                // id. After a match, the row's Id is overwritten, so a later entry with the same
                // workflow id will not find it again.
                var index = normalList.Rows.FindIndex(processModel => processModel.Id == info.EmbeddedProcess.EmbeddedWorkflowId);
                if (index < 0)
                {
                    // An embedded process with no regular row is added as a new row marked as
                    // embedded.
                    var processModel =
                        new ProcessRankModel
                        {
                            Name = info.Model.Name,
                            Cases = info.Model.Cases,
                            Id = info.Model.Id,
                            Embedded = new EmbeddedInfo { Embedded = true, TaskGuid = info.EmbeddedProcess.TaskGuid, TaskId = info.EmbeddedProcess.TaskId, ParentProcessId = info.Model.Id }
                        };
                    normalList.Rows.Add(processModel);
                }
                else
                {
                    // A matching row takes the embedded counts, name and id, and is marked as
                    // embedded.
                    normalList.Rows[index].Cases = info.Model.Cases;
                    normalList.Rows[index].Name = info.Model.Name;
                    normalList.Rows[index].Id = info.Model.Id;
                    normalList.Rows[index].Embedded = new EmbeddedInfo { Embedded = true, TaskGuid = info.EmbeddedProcess.TaskGuid, TaskId = info.EmbeddedProcess.TaskId, ParentProcessId = info.Model.Id };
                }
            }
            // Rows are appended in the solver's order, so new rows come after the regular rows.
            return normalList;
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
            // A missing Task or a Task without an Id goes to the regular details.
            return ((FilterParameter)parameters).ReportFilters.DetailList.Embedded.Task?.Id == null
                ? _reportFactory.GetInstance("Analytics.Process.ActivationRanking").GetDetails(parameters, credential)
                : _embeddedProcessSolverFacade.GetInstance("Analytics.Process.ActivationRanking").GetEmbeddedDetailList(parameters, helper, credential);
        }

        #endregion
    }
}
