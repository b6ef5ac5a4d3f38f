/*
 * Combines the plain activation ranking with information about embedded processes. GetQuery does
 * the real work: it fetches the ranking model from the resolver registered under
 * "Analytics.Process.ActivationRanking" and the embedded-process info from the solver under the
 * same key, then stores both in fields. BuildModel merges the embedded entries into the ranking
 * rows, so it relies on GetQuery having run first on the same instance, and it ignores the
 * DataTable it is given. Detail lists go to one source or the other depending on whether an
 * embedded task id is present.
 */
using System.Data;
using PrireNor.Defs;
using PrireNor.Analysis.ClientFacade.Reports.Datamart;


namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
    class ProcessActivationRanking : QueryResolverBase
    {
        /// <summary>
        /// Both fields are filled by GetQuery and read by BuildModel.
        /// </summary>
        private IModel _model;
        private IModel _embedded;

        /// <summary>
        /// Gives access to the plain ranking resolver by report name, used for both the model and
        /// the non-embedded detail list.
        /// </summary>
        private readonly IQueryResolverFacade _reportFactory;
        private readonly IEmbeddedProcessesSolverFacade _embeddedProcessSolverFacade;

        public ProcessActivationRanking
            (
                IDatabaseFacadeHelperFactory factory, 
                ILocalizationManager manager, 
                IAuthorizationManager authManager, 
                IFilterDimensionManager dimensionSolver, 
                IDetailListFactory detailListFactory, 
                ICustomizedColumnService customizedColumnService,
                IQueryResolverFacade reportFactory,
                IEmbeddedProcessesSolverFacade embeddedProcessSolverFacade
            )
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _reportFactory = reportFactory;
            _embeddedProcessSolverFacade = embeddedProcessSolverFacade;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var solver = _embeddedProcessSolverFacade.GetInstance("Analytics.Process.ActivationRanking");
            var resolver = _reportFactory.GetInstance("Analytics.Process.ActivationRanking");

            _model = resolver.GetData(parameters, credential);
            _embedded = solver.GetEmbeddedProcessesInfo(parameters, helper, credential);

            // The sentence text is only ';'. The model comes from the fields set above, not from
            // this query.
            return new QuerySentence(";");
        }

        protected override IModel BuildModel(DataTable data)
        {
            var embeddedModel = _model as ActivationRankingModel;
            var embeddedInfo = _embedded as ProcessesRankingModel;

            // If either source returns null or a different model type, the whole report yields
            // null.
            if (embeddedModel == null || embeddedInfo == null) return null;

            foreach (var info in embeddedInfo.List)
            {
                // A match is found by comparing a ranking row's Id with the embedded workflow id.
                var index =
                    embeddedModel.Rows.FindIndex(processModel => processModel.Id == info.EmbeddedProcess.EmbeddedWorkflowId);

                // When no row exists yet for this embedded workflow, a new row built from the
                // embedded info is appended.
                if (index < 0)
                {
                    var row = new ProcessRankModel
                    {
                        Name = info.Model.Name,
                        Cases = info.Model.Cases,
                        Id = info.Model.Id,
                        Embedded = new EmbeddedInfo
                        {
                            Embedded = true,
                            TaskGuid = info.EmbeddedProcess.TaskGuid,
                            TaskId = info.EmbeddedProcess.TaskId,
                            ParentProcessId = info.Model.Id
                        }
                    };

                    embeddedModel.Rows.Add(row);
                }
                else
                {
                    // An existing row is overwritten with the embedded figures, including its Id,
                    // and is marked as embedded with the calling task's id and guid.
                    embeddedModel.Rows[index].Cases = info.Model.Cases;
                    embeddedModel.Rows[index].Name = info.Model.Name;
                    embeddedModel.Rows[index].Id = info.Model.Id;
                    embeddedModel.Rows[index].Embedded = new EmbeddedInfo
                    {
                        Embedded = true,
                        TaskGuid = info.EmbeddedProcess.TaskGuid,
                        TaskId = info.EmbeddedProcess.TaskId,
                        ParentProcessId = info.Model.Id
                    };
                }
            }
            // The ranking model is changed in place and then returned.
            return embeddedModel;
        }

        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter p = (FilterParameter)parameters;
            // Without an embedded task id, the detail list comes from the plain ranking. With one, it
            // comes from the embedded-process solver.
            if (p.ReportFilters.DetailList.Embedded.Task?.Id == null)
            {
                return _reportFactory.GetInstance("Analytics.Process.ActivationRanking").GetDetails(parameters, credential);
            }

            return _embeddedProcessSolverFacade.GetInstance("Analytics.Process.ActivationRanking").GetEmbeddedDetailList(parameters,helper,credential);
        }
    }

}
