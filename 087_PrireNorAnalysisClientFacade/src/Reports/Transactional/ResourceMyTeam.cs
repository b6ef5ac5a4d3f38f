/*
 * Serves a team view of work items. For the summary no data query runs: GetQuery only keeps the
 * caller's credential and returns the helper's empty clause. BuildModel then lists the items of a
 * fixed system dimension for that credential, so it depends on GetQuery having run first on the
 * same instance. GetDetailsQuery runs two queries for one task and one assigned user: first the
 * work items, then the cases those work items belong to. The case ids are passed as a table-valued
 * parameter, and both tables are returned together.
 */
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Injection.Factories;
using PrireNor.Analysis.ClientFacade.Reports.Services;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    /// <summary>
    /// Resolves the open cases by resource for the my team tasks - Transactional DB
    /// </summary>
    internal class ResourceMyTeam : QueryResolverBase
    {
        /// <summary>
        /// Template for the detail list; each detail call fills a local copy of it, so every call
        /// finds its placeholders.
        /// </summary>
        internal string detailQuery =
            "  SELECT {CUSTOMIZED_COLUMNS} " +
            "  FROM VWBA_WFE_WORKITEM wi " +
            "  INNER JOIN CURRENTASSIGNEE ca ON ca.idWorkItem = wi.idWorkItem " +
            "  INNER JOIN VWBA_WFE_WFCASE c ON c.idCase = wi.idCase " +
            "  {DIMENSION_JOIN} " +
            "  {CUSTOMIZED_COLUMNS_JOIN} " +
            "  WHERE 1=1" +
            "  {WORKITEM_STATE_CLAUSE} " +
            "  {CASE_STATE_COMMON_CLAUSE} " +
            "  AND wi.idTask = @taskId " +
            "  AND ca.idUser = @userId " +
            "  {DATE_CONDITION}" +
            "  {DIMENSION_CONDITION} ";


        /// <summary>
        /// Same case filter as the other transactional reports: listed states only, and only cases
        /// with a case number.
        /// </summary>
        private const string _caseStateNumberCommonClause = " AND c.idcasestate IN (1, 2, 6) "
            + " AND c.hasCaseNumber = 1 ";

        /// <summary>
        /// Leaves out work items in the two listed states.
        /// </summary>
        private const string _workitemStateClause = " AND wi.idworkitemstate <> 4 "
            + " AND wi.idworkitemstate <> 7 ";

        /// <summary>
        /// Identifies the dimension whose items BuildModel loads; it is also reported as the
        /// model's Guid.
        /// </summary>
        private string _myTeamGuid = "27f380b3-2980-487b-b9f9-c7045fce6767";

        /// <summary>
        /// Shared between GetQuery, which sets it, and BuildModel, which reads it; it is null until
        /// GetQuery has run.
        /// </summary>
        private ICredential _credential = null;

        private readonly ISystemDefinitionManager _definitionManager;
        private readonly IMetadataHelper _metadataHelper;
        private readonly ICatalogServiceFacade _catalogServiceFacade;

        public ResourceMyTeam(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager,
            IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, ISystemDefinitionManager definitionManager,
            IConfigurationService configurationService, IMetadataHelper metadataHelper, ICustomizedColumnService customizedColumnService,
            ICatalogServiceFacade catalogServiceFacade)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _definitionManager = definitionManager;
            _metadataHelper = metadataHelper;
            _catalogServiceFacade = catalogServiceFacade;
        }

        /// <summary>
        /// Keeps the credential and returns an empty query
        /// </summary>
        /// <param name="parameters">Custom parameters</param>
        /// <param name="helper">DbFactory helper</param>
        /// <param name="credential">Credential Info.</param>
        /// <returns></returns>
        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            _credential = credential;
            return new QuerySentence(helper.GetEmptyClause());
        }

        /// <summary>
        /// Builds the MyTeamModel with the items of the my team dimension
        /// </summary>
        /// <param name="data">Query data</param>
        /// <returns>MyTeamModel built</returns>
        protected override IModel BuildModel(DataTable data)
        {
            var model = new MyTeamModel();

            // Dimension items are resolved with the configuration of a provider created without
            // arguments, together with the definition manager and the catalog service.
            var dimensions = new SystemDimensionList(UtilServer.CreateDataProvider().DatabaseConfiguration, _definitionManager, _catalogServiceFacade);

            var items = dimensions.GetDimensionItemsByDimensionGuid(_credential, _myTeamGuid);

            model.Items = items;
            model.Guid = _myTeamGuid;
            model.Id = 7;

            return model;
        }

        /// <summary>
        /// Executes the details clauses for specified parameters (Including DrillDown)
        /// </summary>
        /// <param name="parameters">Specific parameters for query</param>
        /// <param name="helper">DbFactory helper</param>
        /// <param name="credential">Credential Info.</param>
        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var reportParameters = (FilterParameter)parameters;
            // The date condition applies to the work item's estimated solution date; -1 is passed
            // in place of a process id.
            var detailList = DetailListFactory.GetInstance(reportParameters.ReportFilters.DetailList.ColumnName).GetDetailListTypeClause("wi.wiEstimatedSolutionDate", -1);
            // The detail list carries the task as a GUID; the query needs its numeric id.
            var taskId = _metadataHelper.GetTaskIdFromGuid(reportParameters.ReportFilters.DetailList.Task);

            var detailQuery = ApplyFilters(reportParameters, this.detailQuery, "taskOpen", true);
            detailQuery = detailQuery.Replace("{WORKITEM_STATE_CLAUSE}", _workitemStateClause);
            detailQuery = detailQuery.Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause);

            detailQuery = detailQuery.Replace("{CUSTOMIZED_COLUMNS}", CustomizedColumnService.GetWorkItemListSelectFields(true, reportParameters.ReportFilters.Process.Id, reportParameters.ReportFilters.DetailList.ReportName));
            detailQuery = detailQuery.Replace("{CUSTOMIZED_COLUMNS_JOIN}", CustomizedColumnService.GetWorkItemListInnerJoinPart(reportParameters.ReportFilters.Process.Id, CasesType.OpenOnly, true, false));
            detailQuery = detailQuery.Replace("{DATE_CONDITION}", detailList.Clause);
            // The work item variant of the alias cleanup, since the customized joins can repeat
            // aliases the template already has.
            detailQuery = RemoveDuplicatedTableAlias(detailQuery);

            var sentence = new QuerySentence(detailQuery);

            // Parameter collection
            sentence.Params.Add(new QueryParam("@taskId", EDataType.Int, 4, taskId));
            sentence.Params.Add(new QueryParam("@userId", EDataType.Int, 4, reportParameters.ReportFilters.DetailList.User));
            sentence.Params.AddRange(detailList.Params);

            // The first query; its case ids feed the second query through GetCaseIDList.
            var dtTask = GetData(sentence, "TASKTABLE");

            var caseSql = CustomizedColumnService.GetInvolvedCasesFromWorkitem(CasesType.OpenOnly, true, reportParameters.ReportFilters.Process.Id, reportParameters.ReportFilters.DetailList.ReportName, false);
            // The false argument distinguishes this call from the detail template's ApplyFilters
            // call.
            caseSql = ApplyFilters(reportParameters, caseSql, "taskOpen", false);
            sentence = new QuerySentence(caseSql);

            // Parameter collection
            sentence.Params.Add(new QueryParam("@taskId", EDataType.Int, 4, taskId));
            sentence.Params.Add(new QueryParam("@userId", EDataType.Int, 4, reportParameters.ReportFilters.DetailList.User));
            // Passes the case ids of the work items found above as one table-valued parameter, so
            // the case query returns only those cases.
            sentence.Params.Add(new QueryParam("@caseTableValueParam", GetCaseIDList(dtTask), TableParameter.GetTableValuedIntegerListTypeName()));
            // The detail list parameters are added again because this is a new sentence with its
            // own parameter list.
            sentence.Params.AddRange(detailList.Params);

            var dtCase = GetData(sentence, "CASETABLE");

            var ds = new DataSet();

            // Tables are copied so they can join this DataSet; the case table comes first, then
            // the task table.
            ds.Tables.Add(dtCase.Copy());
            ds.Tables.Add(dtTask.Copy());

            CustomizedColumnService.ConfigureResultList(ds, true, reportParameters.ReportFilters.Process.Id, EInstanceType.Workitem, reportParameters.ReportFilters.DetailList.ReportName, credential);

            return ds;
        }
    }
}
