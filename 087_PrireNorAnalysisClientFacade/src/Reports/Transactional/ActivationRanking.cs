/*
 * Ranks processes by how many cases were created in a date window, and lists the cases behind one
 * ranked process. GetQuery runs ApplyFilters on the counting template, then fills in the workflow
 * join, the creation-date range and the authorized-workflow condition. BuildModel maps each
 * grouped row to a ProcessRankModel in the order the database returned. GetDetailsQuery fills a
 * second template for one workflow id, runs it, and hands the result to the customized-column
 * service. Both queries read WFCASE and WFCASECL together through UNION ALL and apply the same
 * date bounds, case-number test and case-state test.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using PrireNor.Defs;
using PrireNor.UI;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Settings;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class ActivationRanking : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Counts cases per workflow class and workflow, largest count first. WHERE 1=1 lets every
        /// substituted clause start with AND. idWorkflow and idwfclass are read through MAX so they
        /// can sit beside the grouped columns without being added to the GROUP BY.
        /// </summary>
        internal const string query = @"  SELECT wfc.wfclsDisplayName AS processName, COUNT(*) AS cases, MAX(c.idWorkflow) AS processId, MAX(wfc.idwfclass) AS idwfclass, wfc.guidwfclass, w.guidWorkflow" +
                                      "  FROM (" +
                                      "            SELECT idCase, caseGUID AS guidCase, idworkflow, idCreatorUser, casCreationDate, idCaseState, hasCaseNumber" +
                                      "            FROM   WFCASE" +
                                      "            UNION ALL" +
                                      "            SELECT idCase, caseGUID AS guidCase, idworkflow, idCreatorUser, casCreationDate, idCaseState, hasCaseNumber" +
                                      "            FROM   WFCASECL" +
                                      "       ) c " +
                                      "  {WORKFLOW_JOIN} " +
                                      "  {DIMENSION_JOIN} " +
                                      "  WHERE 1=1" +
                                      "  {CREATION_DATE_CLAUSE} " +
                                      "  AND c.hasCaseNumber = 1 " +
                                      "  AND idCaseState <> 3 " +
                                      "  {WORKFLOWS_CONDITION} " +
                                      "  {DIMENSION_CONDITION} " +
                                      "  GROUP  BY wfc.wfclsDisplayName, wfc.guidWfClass, w.guidWorkflow " +
                                      "  ORDER  BY COUNT(*) DESC ";

        /// <summary>
        /// Joins each case to its workflow and to that workflow's class. This supplies the w and
        /// wfc aliases that the template's SELECT and GROUP BY use, so the template cannot run
        /// until {WORKFLOW_JOIN} is replaced.
        /// </summary>
        private const string _workflowJoin = " INNER JOIN WORKFLOW w on w.idWorkflow = c.idworkflow " +
                                             " INNER JOIN WFCLASS wfc on wfc.idWfClass = w.idWfClass ";
        private const string _creationDateClause = " AND casCreationDate >= @dateFrom " +
                                                   " AND casCreationDate <= @dateTo ";

        private readonly IWorkflowHelper _workflowHelper;

        /// <summary>
        /// Lists the cases of one workflow from WFCASE and WFCASECL with the same filters as the
        /// ranking. The outer select sorts by radNumber, so the customized select fields must
        /// produce a radNumber column. Every placeholder appears in both halves, and String.Replace
        /// changes each occurrence, so one call fills both.
        /// </summary>
        private string detailQuery = "select * from (" +
                                           "  SELECT {CUSTOMIZED_COLUMNS} " +
                                           "  FROM WFCASE c " +
                                           "  {DIMENSION_JOIN} " +
                                           "  {CUSTOMIZED_COLUMNS_JOIN} " +
                                           "  WHERE c.idWorkflow = @processId " +
                                           "  {CREATION_DATE_CLAUSE} " +
                                           "  {DIMENSION_CONDITION} " +
                                           "  AND c.hasCaseNumber = 1 " +
                                           "  AND c.idCaseState <> 3 " +
                                           "  UNION ALL" +
                                           "  SELECT {CUSTOMIZED_COLUMNS} " +
                                           "  FROM WFCASECL c " +
                                           "  {DIMENSION_JOIN} " +
                                           "  {CUSTOMIZED_COLUMNS_JOIN} " +
                                           "  WHERE c.idWorkflow = @processId " +
                                           "  {CREATION_DATE_CLAUSE} " +
                                           "  {DIMENSION_CONDITION} " +
                                           "  AND c.hasCaseNumber = 1 " +
                                           "  AND c.idCaseState <> 3 " +
                                           " ) s order by radNumber";

        public ActivationRanking(IDatabaseFacadeHelperFactory factory,
            ILocalizationManager manager,
            IAuthorizationManager authManager,
            IFilterDimensionManager dimensionSolver,
            IDetailListFactory detailListFactory,
            IConfigurationService configurationService,
            ICustomizedColumnService customizedColumnService,
            IWorkflowHelper workflowHelper)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _workflowHelper = workflowHelper;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter fParameters = (FilterParameter)parameters;
            // Gets the process ids this credential may see. The workflow helper turns them into
            // the text that replaces {WORKFLOWS_CONDITION}.
            var idAllowedProcesses = AuthManager.GetAllowedProcess(credential);
            // ApplyFilters runs on the raw template first, and the three replacements after it
            // fill the joins, the date range and the authorized-workflow condition.
            // {DIMENSION_JOIN} and {DIMENSION_CONDITION} are not replaced in this method.
            var query = new QuerySentence(
                ApplyFilters(fParameters, ActivationRanking.query, "process", true).
                Replace("{WORKFLOW_JOIN}", _workflowJoin).
                Replace("{CREATION_DATE_CLAUSE}", _creationDateClause).
                Replace("{WORKFLOWS_CONDITION}", _workflowHelper.GetAuthorizedWorkflowGuidClause(idAllowedProcesses)));

            // Dates are converted with the invariant culture, so the result does not depend on the
            // server's culture settings.
            var dateFrom = Convert.ToDateTime(fParameters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            query.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));

            // One day is added so the end date covers its whole day. A DateTo at midnight becomes
            // midnight of the next day, so casCreationDate <= @dateTo keeps cases created at any
            // time on the end day.
            var dateTo = Convert.ToDateTime(fParameters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            query.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return query;
        }

        protected override IModel BuildModel(DataTable data)
        {
            // Rows keep the SQL order, so the list is already ranked by case count, largest first;
            // with counts 12 and 7, the 12 row comes first. guidwfclass must hold GUID text,
            // because the Guid constructor throws on anything else, including the empty text a
            // DBNull produces.
            return new ActivationRankingModel
            {
                Rows = data.Rows.Cast<DataRow>().Select(row => new ProcessRankModel
                {
                    Name = GetLocalizedResourceFromWfClassIdCatalog(new Guid(row["guidwfclass"].ToString()), Convert.ToString(row["processName"], CultureInfo.InvariantCulture)),
                    Id = Convert.ToInt32(row["processId"], CultureInfo.InvariantCulture),
                    Cases = Convert.ToInt32(row["cases"], CultureInfo.InvariantCulture)
                }).ToList()
            };
        }

        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter fParameters = (FilterParameter) parameters;

            // The detailQuery field is left untouched so every call starts from the template with
            // its placeholders intact.
            var detailSql = ApplyFilters(fParameters, detailQuery, "process", true);
            // The date clause, the select fields and the joins are filled after ApplyFilters, in
            // the same order GetQuery uses.
            detailSql = detailSql.Replace("{CREATION_DATE_CLAUSE}", _creationDateClause);
            detailSql = detailSql.Replace("{CUSTOMIZED_COLUMNS}", CustomizedColumnService.GetCaseListSelectFields(true, fParameters.ReportFilters.Process.Id, fParameters.ReportFilters.DetailList.ReportName));
            // The joins are requested with CasesType.Both because the template reads both case
            // tables. RemoveDuplicatedTableAliasWorkflow is applied only to this join text, not to
            // the whole statement.
            detailSql = detailSql.Replace("{CUSTOMIZED_COLUMNS_JOIN}", RemoveDuplicatedTableAliasWorkflow(CustomizedColumnService.GetCaseListCustomizedColumnJoins(fParameters.ReportFilters.Process.Id, CasesType.Both, true, true)));

            var query = new QuerySentence(detailSql);

            // @processId is compared with c.idWorkflow, the same column the ranking returns per
            // row as processId.
            query.Params.Add(new QueryParam("@processId", EDataType.Int, 4, fParameters.ReportFilters.Process.Id));
            var dateFrom = Convert.ToDateTime(fParameters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            query.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));

            var dateTo = Convert.ToDateTime(fParameters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            query.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            var dataTable = GetData(query, "CASETABLE");
            dataTable.Locale = CultureInfo.InvariantCulture;

            // The fetched table is copied into a new DataSet, because a DataTable that already
            // belongs to another DataSet cannot be added. ConfigureResultList then receives that
            // DataSet with the case instance type, the report name and the caller's credential.
            var data = new DataSet { Locale = CultureInfo.InvariantCulture };
            data.Tables.Add(dataTable.Copy());
            CustomizedColumnService.ConfigureResultList(data, true, fParameters.ReportFilters.Process.Id, EInstanceType.Case, fParameters.ReportFilters.DetailList.ReportName, credential);

            return data;
        }
    }
}
