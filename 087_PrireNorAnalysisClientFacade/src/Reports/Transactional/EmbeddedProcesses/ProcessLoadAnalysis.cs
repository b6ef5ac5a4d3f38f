/*
 * Produces the BAM process load analysis with embedded-process figures merged in. GetQuery runs
 * two other components: the standard load-analysis resolver and the embedded-process solver, both
 * chosen by the key "BAM.Process.LoadAnalysis". It keeps their results in instance fields.
 * BuildModel then reads those fields, so it relies on GetQuery having run earlier on the same
 * instance. For detail lists, GetDetailsQuery sends the request to either the standard resolver or
 * the embedded solver.
 */
using PrireNor.Defs;
using Prirenor.DA.Defs;
using System.Collections.Generic;
using System.Data;
using PrireNor.WFES.Query.DA.Ods;
using Prirenor.DA;
using PrireNor.WFES;
using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    internal class ProcessLoadAnalysis : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Set by GetQuery and read by BuildModel, which makes an instance stateful between those
        /// two calls.
        /// </summary>
        private IModel _model;
        private IModel _embedded;
        private readonly IQueryResolverFacade _reportFactory;
        private readonly IEmbeddedProcessesSolverFacade _embeddedProcessSolverFacade;

        public ProcessLoadAnalysis(
            IDatabaseFacadeHelperFactory factory,
            ILocalizationManager manager,
            IAuthorizationManager authorizationManager,
            IFilterDimensionManager dimensionSolver,
            IDetailListFactory detailListFactory,
            ICustomizedColumnService customizedColumnService,
            IQueryResolverFacade reportFactory,
            IEmbeddedProcessesSolverFacade embeddedProcessSolverFacade)
            : base(factory, manager, authorizationManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _reportFactory = reportFactory;
            _embeddedProcessSolverFacade = embeddedProcessSolverFacade;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var embeddedProcessSolver = _embeddedProcessSolverFacade.GetInstance("BAM.Process.LoadAnalysis");
            var processReportQuery = _reportFactory.GetInstance("BAM.Process.LoadAnalysis");
            _model = processReportQuery.GetData(parameters, credential);
            _embedded = embeddedProcessSolver.GetEmbeddedProcessesInfo(parameters, helper, credential);
            // The returned sentence holds only ";"; the report figures are carried in the two
            // fields set just above.
            return new QuerySentence(";");
        }

        protected override IModel BuildModel(DataTable data)
        {
            // If either stored result is null or not the expected model type, the method returns
            // null instead of a partial model.
            if (!(_model is ProcessListModel processListModel && 
                  _embedded is BamEmbeddedProcessesModel embeddedProcessesModel))
            {
                return null;
            }

            foreach (var info in embeddedProcessesModel.List)
            {
               // Matches on the embedded workflow id; FindIndex gives -1 when no row matches, and
               // such entries are skipped.
               var processIndex = processListModel.Rows.FindIndex(processModel => processModel.ProcessId == info.EmbeddedProcess.EmbeddedWorkflowId);
               if (processIndex >= 0)
               {
                   // A matching row's on-risk, on-time and overdue values are replaced, not added
                   // to. If two embedded entries share a workflow id, the later one wins.
                   processListModel.Rows[processIndex].Onrisk = info.Model.Onrisk;
                   processListModel.Rows[processIndex].Ontime = info.Model.Ontime;
                   processListModel.Rows[processIndex].Overdue = info.Model.Overdue;
                   // Marks the row as embedded and records the task and parent process it came
                   // from, e.g. an embedded workflow called from a task of process P gets
                   // ParentProcessId P.
                   processListModel.Rows[processIndex].Embedded = new EmbeddedInfo
                   {
                       Embedded = true,
                       TaskGuid = info.EmbeddedProcess.TaskGuid,
                       TaskId = info.EmbeddedProcess.TaskId,
                       ParentProcessId = info.Model.ProcessId
                   };
               }
            }

            return processListModel;
        }

        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            // This is a direct cast, so parameters of any other IQueryParams type throw an
            // InvalidCastException.
            var filterParameter = (FilterParameter)parameters;
            // The result is null when Task is null or its Id is null. That case gets the plain
            // process detail list; any task id gets the embedded solver's list.
            if (filterParameter.ReportFilters.DetailList.Embedded.Task?.Id == null)
            {
                var processReportQuery = _reportFactory.GetInstance("BAM.Process.LoadAnalysis");
                return processReportQuery.GetDetails(parameters, credential);
            }
            else
            {
                var embeddedProcessSolver = _embeddedProcessSolverFacade.GetInstance("BAM.Process.LoadAnalysis");
                return embeddedProcessSolver.GetEmbeddedDetailList(parameters, helper, credential);
            }
        }
    }
}
