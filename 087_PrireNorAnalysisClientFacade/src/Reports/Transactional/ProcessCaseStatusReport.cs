/*
 * Classifies the open, numbered cases of one process into on-time, at-risk and overdue counts by
 * comparing each case's solution date with the current date and an at-risk threshold. GetQuery
 * fills a four-branch SQL template whose branches each count one band. A zero-count branch from
 * WORKFLOW makes the process appear even when it has no cases. BuildModel maps the single summed
 * row to a ProcessModel with a localized process name. GetDetailsQuery gets a date clause for the
 * clicked column from DetailListFactory and lists the matching cases with customizable columns.
 */
using System;
using System.Data;
using Prirenor.Injection.Factories;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using PrireNor.Defs;   
using PrireNor.EntityManager;
using PrireNor.Interfaces;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    /// <summary>
    /// Represents a report for a process cases status in a specific date range
    /// </summary>
    internal class ProcessCaseStatusReport : QueryResolverBase, IQueryResolver
    {
        internal const string query =
            " SELECT   wfclsDisplayName," +
            "           idWorkflow," +
            "           SUM(ontime)  ontime," +
            "           SUM(onrisk)  onrisk," +
            "           SUM(overdue) overdue," +
            "           idwfclass, guidWfClass" +
            "   FROM   (" +
            "(/*---ON TIME---*/" +
            "       SELECT  w.idWorkflow," +
            "           wfc.idWfClass," +
            "           wfc.wfclsDisplayName," +
            "           COUNT(*) ontime," +
            "           0        onrisk," +
            "           0        overdue," +
            "           wfc.guidWfClass" +
            "       FROM   VWBA_WFE_WFCASE c" +
            "       {WORKFLOWS_JOIN_CLAUSE}" +
            "       {DIMENSION_JOIN}" +
            "          WHERE 1=1" +
            "       {CASE_STATE_COMMON_CLAUSE}" +
            "       AND w.wfActive = 1" +
            "       AND c.casSolutionDate >= @atRiskDate" +
            "       AND w.idWorkflow = @processId" +
            "       {DIMENSION_CONDITION}" +
            "          GROUP  BY wfc.wfclsDisplayName, wfc.idwfclass, w.idWorkflow,  wfc.guidWfClass)" +

            "   UNION ALL" + //Contains cases that are on risk

            "       (/*---ON RISK---*/" +
            "       SELECT  w.idWorkflow," +
            "               wfc.idWfClass," +
            "               wfc.wfclsDisplayName," +
            "               0        ontime," +
            "               COUNT(*) onrisk," +
            "               0        overdue," +
            "                wfc.guidWfClass" +
            "       FROM   VWBA_WFE_WFCASE c" +
            "       {WORKFLOWS_JOIN_CLAUSE}" +
            "       {DIMENSION_JOIN}" +
            "          WHERE 1=1" +
            "       {CASE_STATE_COMMON_CLAUSE}" +
            "       AND w.wfActive = 1" +
            "       AND c.casSolutionDate >= {0}" +
            "       AND c.casSolutionDate < @atRiskDate" +
            "       AND w.idWorkflow = @processId" +
            "       {DIMENSION_CONDITION}" +
            "          GROUP  BY wfc.wfclsDisplayName, wfc.idwfclass, w.idWorkflow, wfc.guidWfClass)" +

            "   UNION ALL" + //Contains the overdue cases

            "       (/*---OVERDUE---*/" +
            "       SELECT  w.idWorkflow," +
            "               wfc.idWfClass," +
            "               wfc.wfclsDisplayName," +
            "               0        ontime," +
            "               0        onrisk," +
            "               COUNT(*) overdue," +
            "               wfc.guidWfClass" +
            "       FROM   VWBA_WFE_WFCASE c" +
            "       {WORKFLOWS_JOIN_CLAUSE}" +
            "       {DIMENSION_JOIN}" +
            "          WHERE 1=1" +
            "       {CASE_STATE_COMMON_CLAUSE}" +
            "       AND w.wfActive = 1" +
            "      AND c.casSolutionDate < {0}" +
            "       AND w.idWorkflow = @processId" +
            "       {DIMENSION_CONDITION}" +
            "          GROUP  BY wfc.wfclsDisplayName, wfc.idwfclass, w.idWorkflow, wfc.guidWfClass)" +

            "   UNION ALL" + //Adds a process with no cases

            "       (" + // List all process 
            "         SELECT  w.idWorkflow," +
            "               wfc.idWfClass," +
            "               wfc.wfclsDisplayName," +
            "               0 ontime," +
            "               0 onrisk," +
            "               0 overdue," +
            "               wfc.guidWfClass" +
            "       FROM   WORKFLOW w" +
            "       INNER JOIN WFCLASS wfc ON wfc.idWfClass = w.idWfClass" +
            "       AND w.idWorkflow = @processId" +
            "  )" +

            ") SUBQUERY" +
            "   GROUP  BY wfclsDisplayName, idWfClass, idWorkflow, guidWfClass ";

        /// <summary>
        /// This clause begins with AND, so it is inserted after "WHERE 1=1". It keeps only cases in
        /// states 1, 2 or 6 that have a case number.
        /// </summary>
        private const string _caseStateNumberCommonClause =
            " AND c.idcasestate IN (1, 2, 6) " +
            " AND c.hasCaseNumber = 1 ";

        /// <summary>
        /// Aliases w and wfc are introduced here. The three counting branches refer to them in
        /// their SELECT, WHERE and GROUP BY lists.
        /// </summary>
        private const string _workflowsJoinClause =
            " INNER JOIN WORKFLOW w ON w.idWorkflow = c.idworkflow " +
            " INNER JOIN WFCLASS wfc ON wfc.idWfClass = w.idWfClass ";
        private readonly IDateColumnPkiServices _dateColumnPkiAtRiskService;

        /// <summary>
        /// SELECT DISTINCT is used here. Every inserted condition must start with AND because the
        /// template opens with "WHERE 1=1".
        /// </summary>
        internal string detailQuery =
                   " SELECT DISTINCT {CUSTOMIZED_COLUMNS}" +
                   "  FROM VWBA_WFE_WFCASE c" +
                   "  {DIMENSION_JOIN}" +
                   "  {CUSTOMIZED_COLUMNS_JOIN}" +
                   "  WHERE 1=1" +
                   "  AND c.idWorkflow = @processId" +
                   "  {CASE_STATE_COMMON_CLAUSE}" +
                   "  {DATE_CONDITION}" +
                   "  {DIMENSION_CONDITION}" +
                   "  ORDER BY c.radNumber";

        #region Constructors

        public ProcessCaseStatusReport(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, ICustomizedColumnService customizedColumnService, IDateColumnPkiServices dateColumnPkiAtRiskService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _dateColumnPkiAtRiskService = dateColumnPkiAtRiskService;
        }
        #endregion

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filter = (FilterParameter) parameters;
            // Every named token must be replaced before string.Format runs below. Otherwise the
            // remaining braces are read as format items and Format throws a FormatException.
            var querySentence = ApplyFilters(filter, query);
            querySentence = querySentence.Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause);
            querySentence = querySentence.Replace("{WORKFLOWS_JOIN_CLAUSE}", _workflowsJoinClause);
            // The threshold is computed in code and bound as a parameter, while the current date
            // comes from the database through {0}.
            var atRiskDate = GetAtRiskDate(_dateColumnPkiAtRiskService.GetMinutesToAdd(filter.ReportFilters.Process.Id));
			// {0} appears in both the on-risk and overdue branches, and a single Format argument
			// fills both.
			var qSentece = new QuerySentence(string.Format(querySentence, helper.GetCurrentDateClause()))
			{
				Params = { new QueryParam("@processId", EDataType.Int, 4, ((FilterParameter)parameters).ReportFilters.Process.Id),
						 new QueryParam("@atRiskDate", EDataType.DateTime, 8, atRiskDate)}
			};

            return qSentece;
        }

        protected override IModel BuildModel(DataTable data)
        {
            var result = new ProcessModel();

            // Every branch filters on @processId and the outer GROUP BY combines them, so normally
            // one row arrives. If there are several rows, each one overwrites the model and the
            // last wins. If there are none, a default ProcessModel is returned.
            foreach (DataRow row in data.Rows)
            {
                const string catalogId = "DisplayName";
                // Guid.Parse throws if guidWfClass is null or not a GUID, because
                // DBNull.ToString() gives an empty string.
                var oid = Guid.Parse(row["guidWfClass"].ToString());
                var processId = Convert.ToInt32(row["idWfClass"]);
                // The display name is looked up by the class GUID under the "DisplayName" catalog
                // id. The stored display name is passed as the third argument.
                var processName = LocalizationManager.GetResourceCatalog(oid, catalogId, row["wfclsdisplayname"].ToString());

                result.ProcessId = Convert.ToInt32(row["idWorkflow"]);                
                result.ProcessName = processName;
                result.Ontime = Convert.ToInt32(row["ontime"]);
                result.Onrisk = Convert.ToInt32(row["onrisk"]);
                result.Overdue = Convert.ToInt32(row["overdue"]);
            }
            return result;
        }

        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filter = (FilterParameter) parameters;
            // The clicked column name selects the detail-list item, and that item decides which
            // solution-date band the list shows.
            var detailListItem = DetailListFactory.GetInstance(filter.ReportFilters.DetailList.ColumnName);
            // The returned clause is placed at {DATE_CONDITION}. Its Params are added to the query
            // further down, so the two must be used together.
            var detailListItemInfo = detailListItem.GetDetailListTypeClause("c.cassolutiondate", filter.ReportFilters.Process.Id);

            // The placeholders are replaced on a local copy, so the instance field keeps them
            // for every call.
            var detailSentence = ApplyFilters(filter, detailQuery);
            detailSentence = detailSentence.Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause);
            detailSentence = detailSentence.Replace("{CUSTOMIZED_COLUMNS}", CustomizedColumnService.GetCaseListSelectFields(true, filter.ReportFilters.Process.Id, filter.ReportFilters.DetailList.ReportName));
            detailSentence = detailSentence.Replace("{CUSTOMIZED_COLUMNS_JOIN}", CustomizedColumnService.GetCaseListCustomizedColumnJoins(filter.ReportFilters.Process.Id, CasesType.Both, true, false));
            detailSentence = detailSentence.Replace("{DATE_CONDITION}", detailListItemInfo.Clause);
            // Here the alias cleanup runs over the whole finished sentence, after the customized
            // joins have been inserted.
            detailSentence = RemoveDuplicatedTableAliasWorkflow(detailSentence);
            var querySentence = new QuerySentence(detailSentence);
            querySentence.Params.Add(new QueryParam("@processId", EDataType.Int, 4, filter.ReportFilters.Process.Id));
            querySentence.Params.AddRange(detailListItemInfo.Params);

            var cdata = GetData(querySentence, "CASETABLE");

            var result = new DataSet();

            // A copy is added to a new DataSet. Unlike ActivitySummary, the DataSet locale is left
            // at its default.
            result.Tables.Add(cdata.Copy());

            CustomizedColumnService.ConfigureResultList(result, true, filter.ReportFilters.Process.Id, EInstanceType.Case, filter.ReportFilters.DetailList.ReportName, credential);

            return result;
        }
    }
}
