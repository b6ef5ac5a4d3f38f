/*
 * Reports how many open, numbered cases of an embedded process's task fall due on each coming
 * date, and lists the cases for one chosen day count. GetEmbeddedProcessesInfo completes Query
 * with date expressions from the helper and runs it against the default ODS provider. Each row
 * becomes an item with days left, case count and due date. GetEmbeddedDetailList builds a
 * days-left condition from the requested column index, fills DetailQuery and passes the DataSet to
 * the customized column service.
 */
using System;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.WFES.Query.DA.Ods;
using Prirenor.Injection;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    internal class BamProcessCasesGoingOverdue : EmbeddedProcessBase, IEmbeddedProcessSolver
    {
        private readonly ICaseIdentifierService _caseIdentifierService;
        private readonly ICustomizedColumnService _customizedColumnService;

        /// <summary>
        /// {DAYS_LEFT_CLAUSE} and {DUE_DATE_CLAUSE} appear in SELECT, GROUP BY and ORDER BY. Each
        /// Replace fills every occurrence with the same expression, so the selected columns match
        /// the grouping. Rows come back in ascending days-left order, one per days-left and
        /// due-date pair.
        /// </summary>
        internal const string Query = 
            " SELECT     {DAYS_LEFT_CLAUSE}  AS daysLeft," +
            "     COUNT(*) cases," +
            "     {DUE_DATE_CLAUSE} AS dueDate " +
            " FROM ( SELECT wfc.*" +
            "         FROM VWBA_WFE_WORKITEM wi" +
            "         LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase" +
            "         WHERE wi.idTask IN (@taskId)) c" +
            "     {DIMENSION_JOIN} " +
            " WHERE 1=1 " +
            " {CASE_STATE_COMMON_CLAUSE} " +
            " AND  {FUTURE_DATE_CLAUSE}" +
            "     {DIMENSION_CONDITION} " +
            " GROUP BY {DAYS_LEFT_CLAUSE}, {DUE_DATE_CLAUSE} " +
            " ORDER BY {DAYS_LEFT_CLAUSE}, {DUE_DATE_CLAUSE} ";

        /// <summary>
        /// Case list for one days-left value. {DATE_CONDITION} holds that value's test, and
        /// {FUTURE_DATE} keeps the same future-date limit as the summary.
        /// </summary>
        internal const string DetailQuery =
            "   SELECT  {CUSTOMIZED_COLUMNS} " +
            "   FROM ( SELECT wfc.* " +
            "        FROM VWBA_WFE_WORKITEM wi " +
            "        LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase " +
            "        WHERE wi.idTask IN (@taskId)) c " +
            "   {DIMENSION_JOIN} " +
            "   {CUSTOMIZED_COLUMNS_JOIN} " +
            "   WHERE 1=1 " +
            "   {CASE_STATE_COMMON_CLAUSE} " +
            "   AND {DATE_CONDITION} " +
            "   AND {FUTURE_DATE} " +
            "   {DIMENSION_CONDITION} ";
        /// <summary>
        /// Same limit as the summary: states 1, 2 and 6, and only cases with a case number.
        /// </summary>
        private const string _caseStateNumberCommonClause = " AND c.idcasestate IN (1, 2, 6) " +
                                                            " AND c.hasCaseNumber = 1 ";
        public BamProcessCasesGoingOverdue(
            IFilterDimensionManager dimensionSolver,
            IConfigurationService configurationService,
            ICaseIdentifierService caseIdentifierService, 
            ICustomizedColumnService customizedColumnService)
            : base(dimensionSolver, configurationService)
        {
            _caseIdentifierService = caseIdentifierService;
            _customizedColumnService = customizedColumnService;
        }

        public IModel GetEmbeddedProcessesInfo(IQueryParams parameters, IDatabaseHelper helper, PrireNor.Defs.ICredential credential)
        {
            var filterParameter = (FilterParameter)parameters;
            var embeddedProcess = _caseIdentifierService.GetEmbeddedProcess(credential, filterParameter.ReportFilters.Process);
            var query = ApplyFilters(filterParameter, Query, "process", true);
            query = query.Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause);
            query = query.Replace("{DAYS_LEFT_CLAUSE}", helper.GetDateDiffClause("cassolutiondate"));
            query = query.Replace("{DUE_DATE_CLAUSE}", helper.GetCurrentDateWithoutHourClause("cassolutiondate"));
            query = query.Replace("{FUTURE_DATE_CLAUSE}", helper.GetFutureDatesClause("cassolutiondate"));

            // The model carries the embedded task and parent process ids alongside the rows.
            var model = new CasesGoingOverdueModel
            {
                Embedded = new EmbeddedInfo
                {
                    Embedded = true,
                    ParentProcessId = embeddedProcess.ParentProcessId,
                    TaskGuid = embeddedProcess.TaskGuid,
                    TaskId = embeddedProcess.TaskId
                }
            };

            using(var dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Default, CConfiguration.DefaultConfiguration))
            {
                dataProvider.AddParameter("@taskId", EDataType.Int, 4, embeddedProcess.TaskId);
                var dataSet = dataProvider.RunQuery(query, "DATA");
                var table = dataSet.Tables["DATA"];
                
                // One item per row, in the query's order. An empty result gives a model with no
                // rows.
                foreach(DataRow row in table.Rows)
                {
                    var item = new CasesGoingOverdue
                    {
                        DaysLeft = Convert.ToInt32(row["daysLeft"]),
                        Cases = Convert.ToInt32(row["cases"]),
                        DueDate = DateModel.Load(Convert.ToDateTime(row["dueDate"]))
                    };

                    model.Rows.Add(item);
                }

            }
            return model;
        }

        public DataSet GetEmbeddedDetailList(IQueryParams parameters, IDatabaseHelper helper, PrireNor.Defs.ICredential credential)
        {
            var filterParameter = (FilterParameter) parameters;

            // Column index 10 selects every case with ten or more days left; any other index
            // selects exactly that many days. Index 3 yields the helper's date-difference
            // expression followed by = 3, while index 10 yields >= 10.
            string condition = filterParameter.ReportFilters.DetailList.ColumnIndex == 10
                ? helper.GetDateDiffClause("cassolutiondate") + " >= " + filterParameter.ReportFilters.DetailList.ColumnIndex
                : helper.GetDateDiffClause("cassolutiondate") + " = " + filterParameter.ReportFilters.DetailList.ColumnIndex;

            var query = ApplyFilters(filterParameter, DetailQuery, "process", true)
                .Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause)
                .Replace("{CUSTOMIZED_COLUMNS}", _customizedColumnService.GetCaseListSelectFields(true, filterParameter.ReportFilters.DetailList.Embedded.ParentProcess.Id, filterParameter.ReportFilters.DetailList.ReportName))
                .Replace("{CUSTOMIZED_COLUMNS_JOIN}", _customizedColumnService.GetCaseListCustomizedColumnJoins(filterParameter.ReportFilters.DetailList.Embedded.ParentProcess.Id, CasesType.Both, true, false))
                .Replace("{DATE_CONDITION}", condition)
                .Replace("{FUTURE_DATE}", helper.GetFutureDatesClause("cassolutiondate"));
            var queryRunner = new QuerySentence(query);
            // @taskId is taken from the task in the detail request.
            queryRunner.Params.Add(new QueryParam("@taskId", EDataType.Int, 4, ((FilterParameter)parameters).ReportFilters.DetailList.Embedded.Task.Id));
            var table = GetData(queryRunner, "CASETABLE");
            var dataSet = new DataSet();
            // A DataTable can belong to only one DataSet, so a copy is added.
            dataSet.Tables.Add(table.Copy());

            // Before returning, the finished DataSet is handed to the customized column service
            // with the parent process, case instance type, report name and credential.
            _customizedColumnService.ConfigureResultList(dataSet, true, filterParameter.ReportFilters.DetailList.Embedded.ParentProcess.Id, Defs.EInstanceType.Case, filterParameter.ReportFilters.DetailList.ReportName, credential);
            return dataSet;
        }
    }
}
