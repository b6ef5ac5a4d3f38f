/*
 * Counts the open cases of one process: cases created in the report's date range that have a case
 * number and an idCaseState other than 3. The count is returned as a CountCasesModel. GetQuery
 * chooses between the process query, filtered by idWorkflow, and the embedded query, which finds
 * cases through the work items of one task. Both templates go through ApplyFilters with the
 * "process" argument and receive the same date parameters, the upper one moved a day forward.
 */
using System;
using System.Data;
using System.Globalization;
using PrireNor.Defs;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Analysis.ClientFacade.ReportsKeyFacade;
using PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    // Total open cases

    internal class OpenCaseCounter : QueryResolverBase, IQueryResolver
    {

        /// <summary>
        /// Finds the embedded process of the selected process; it is asked only when the
        /// embedded-process key logic is Enabled.
        /// </summary>
        private readonly ICaseIdentifierService _caseIdentifierService;

        /// <summary>
        /// Reads WFCASE directly, so each case is one row and COUNT(*) needs no DISTINCT; the
        /// dimension markers are left for ApplyFilters.
        /// </summary>
        internal const string Query = @"    SELECT COUNT(*) as openCases
                                         FROM WFCASE c 
                                         {DIMENSION_JOIN} 
                                         WHERE idWorkflow = @processId 
                                         {DIMENSION_CONDITION} 
                                         AND casCreationDate >= @dateFrom 
                                         AND casCreationDate <= @dateTo 
                                         AND c.hasCaseNumber = 1 
                                         AND c.idCaseState <> 3 ";

        /// <summary>
        /// Collects case ids through the work items of one task, once from VWBA_WFE_WORKITEMCL and
        /// once from VWBA_WFE_WORKITEM, both joined to VWBA_WFE_WFCASE. UNION removes duplicate
        /// ids, so the outer COUNT(*) counts a case once even when it has several such work items
        /// or work items in both views. A work item with no matching case gets null case columns,
        /// fails the casCreationDate comparisons and is dropped. WHERE 1=1 lets each inner filter
        /// list start with AND.
        /// </summary>
        internal const string QueryEmbedded = @"SELECT COUNT(*) as openCases FROM (
                                                     SELECT c.idCase
                                                             FROM (
                                                                    SELECT wfc.*
                                                                    FROM VWBA_WFE_WORKITEMCL wi
                                                                    LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase
                                                                    WHERE wi.idTask IN (@taskId)
                                                             ) c
                                                             {DIMENSION_JOIN} 
                                                             WHERE 1=1 
                                                             {DIMENSION_CONDITION} 
                                                             AND casCreationDate >= @dateFrom 
                                                             AND casCreationDate <= @dateTo 
                                                             AND c.hasCaseNumber = 1 
                                                             AND c.idCaseState <> 3
                                                           UNION
                                                           SELECT c.idCase
                                                             FROM (
                                                                    SELECT wfc.*
                                                                    FROM VWBA_WFE_WORKITEM wi
                                                                    LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase
                                                                    WHERE wi.idTask IN (@taskId)
                                                             ) c
                                                             {DIMENSION_JOIN} 
                                                             WHERE 1=1 
                                                             {DIMENSION_CONDITION} 
                                                             AND casCreationDate >= @dateFrom 
                                                             AND casCreationDate <= @dateTo 
                                                             AND c.hasCaseNumber = 1 
                                                             AND c.idCaseState <> 3
                                                    ) ALLOPENCASES ";

        //Constructor
        public OpenCaseCounter(IDatabaseFacadeHelperFactory factory,
                               ILocalizationManager manager,
                               IAuthorizationManager authManager, 
                               IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, ICustomizedColumnService customizedColumnService, 
                               ICaseIdentifierService caseIdentifierService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _caseIdentifierService = caseIdentifierService;
        }

        private QuerySentence GetProcessSentence(FilterParameter filters)
        {
            string sqlTemplate = Query;            

            sqlTemplate = this.ApplyFilters(filters, sqlTemplate, "process");

            var sentence = new QuerySentence(sqlTemplate)
            {
                Params =
                    {
                        new QueryParam("@processId", EDataType.Int, 4, filters.ReportFilters.Process.Id),                        
                    }
            };

            var trueDateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, trueDateFrom));

            // A DateTo of day D becomes midnight at the start of D+1, so with casCreationDate <=
            // @dateTo every case created on day D is included.
            var trueDateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, trueDateTo));

            return sentence;
        }

        private QuerySentence GetEmbeddedSentence(FilterParameter filters, EmbeddedProcessesItem embedded)
        {
            string sqlTemplate = QueryEmbedded;           

            sqlTemplate = this.ApplyFilters(filters, sqlTemplate, "process");

            // IN (@taskId) holds one integer parameter, so it matches a single task.
            var sentence = new QuerySentence(sqlTemplate)
            {
                Params =
                    {
                        new QueryParam("@taskId", EDataType.Int, 4, embedded.TaskId)
                    }
            };

            var trueDateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, trueDateFrom));

            var trueDateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            // Same one-day extension of DateTo as in GetProcessSentence.
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, trueDateTo));

            return sentence;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filters = (FilterParameter)parameters;
            EReportsEmbeddedProcessKeyType rLogic = ReportsKeyLogicSelector.GetEmbeddedProcessKeyLogic();
            // Returns the process query when the key logic is not Enabled. When it is Enabled, the
            // embedded query is used only if the service returns a non-null embedded process.
            if (rLogic != EReportsEmbeddedProcessKeyType.Enabled) return this.GetProcessSentence(filters);
            var embedded = _caseIdentifierService.GetEmbeddedProcess(credential, filters.ReportFilters.Process);
            return embedded == null ? this.GetProcessSentence(filters) : this.GetEmbeddedSentence(filters, embedded);
        }

        protected override IModel BuildModel(DataTable data)
        {
            var model = new CountCasesModel();
            // COUNT(*) returns exactly one row, so row 0 holds the total under the alias openCases
            // used by both templates; it is stored as a double.
            model.Cases = Convert.ToDouble(data.Rows[0]["openCases"]);
            return model;
        }

        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            throw new NotImplementedException();
        }
    }
}
