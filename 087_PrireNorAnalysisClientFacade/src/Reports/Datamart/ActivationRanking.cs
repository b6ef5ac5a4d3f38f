/*
 * Ranks processes by how many cases were created in a date range, and lists the cases behind one
 * entry. GetQuery fills the ranking template with dimension filters and a clause that limits
 * workflows to those the credential may see, then binds the date bounds. BuildModel maps each
 * grouped row to a localized ranking entry. GetDetailsQuery builds a separate case list for one
 * process guid, adds customized columns and joins, and hands the filled DataSet to the column
 * service. Both queries read the live case view and the closed-case table together through UNION
 * ALL.
 */
using PrireNor.Analysis.ClientFacade.Reports.Services.CustomColums;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart
{
    internal class ActivationRanking : QueryResolverBase, IQueryResolver
    {
        #region Fields

        /// <summary>
        /// Builds the SQL clause that limits workflows to the authorized class ids; it is set at
        /// construction and used only by GetQuery.
        /// </summary>
        private readonly IWorkflowHelper _workflowHelper;

        /// <summary>
        /// The inner union merges the live view, with states 4 and 5 dropped, and the closed-case
        /// table. The outer filter then keeps numbered cases outside state 3 within the date range.
        /// Rows are grouped by display name, class guid and workflow guid, so MAX(idWorkflow) and
        /// MAX(idwfclass) only pick one id per group. GetQuery replaces {WORKFLOWS_CONDITION}, and
        /// ApplyFilters handles the dimension placeholders.
        /// </summary>
        internal const string query = @"
  SELECT w.wfclsDisplayName AS processName, COUNT(*) AS cases, MAX(c.idWorkflow) AS processId, MAX(w.idwfclass) AS idwfclass, w.guidwfclass, w.guidWorkflow 
  FROM (
            SELECT idCase, caseGUID as guidCase, idworkflow, guidWorkflow, idCreatorUser, guidCreatorUser, casCreationDate, idCaseState, hasCaseNumber
            FROM VWBA_WFE_WFCASE
            WHERE idCaseState NOT IN (4,5)
           UNION ALL 
            SELECT idCase, guidCase, idworkflow, guidWorkflow, idCreatorUser, guidCreatorUser, casCreationDate, idCaseState, hasCaseNumber
            FROM BADSCLOSEDCASES
        ) c 
  INNER JOIN BADSWORKFLOW w ON w.guidWorkflow = c.guidWorkflow 
  {DIMENSION_JOIN}
  WHERE c.casCreationDate >= @dateFrom 
  AND c.casCreationDate <= @dateTo 
  AND c.hasCaseNumber = 1 
  AND c.idCaseState <> 3 
  {WORKFLOWS_CONDITION}
  {DIMENSION_CONDITION}
  GROUP BY w.wfclsDisplayName, w.guidWfClass, w.guidWorkflow
  ORDER BY COUNT(*) DESC ";

        #endregion

        #region Constructors of Class

        public ActivationRanking(
            IDatabaseFacadeHelperFactory factory,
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

        #endregion

        #region Methods

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter param = (FilterParameter)parameters;

            // The allowed class ids feed the workflow clause, built for the "w" alias that the
            // query gives BADSWORKFLOW.
            List<int> allowedWfClassIds = this.AuthManager.GetAllowedProcess(credential);

            // ApplyFilters runs on the raw template first. The workflow placeholder passes through
            // it and is replaced afterwards.
            QuerySentence sentence = new QuerySentence(this.ApplyFilters(param, query, "process", true)
                .Replace("{WORKFLOWS_CONDITION}", this._workflowHelper.GetAuthorizedWorkflowGuidClause(allowedWfClassIds, "w")));

            DateTime dateFrom = Convert.ToDateTime(param.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));
            // One day is added so that the <= bound takes in cases created at any time on the last
            // selected day. A DateTo at midnight of day D becomes midnight of D+1.
            DateTime dateTo = Convert.ToDateTime(param.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));
            return sentence;
        }

        protected override IModel BuildModel(DataTable data)
        {

            // The ORDER BY COUNT(*) DESC order is kept, so Rows[0] is the process with the most
            // cases. The name is looked up by class guid with the stored display name as the
            // second argument, and guidwfclass must be a valid GUID string or the Guid constructor
            // throws.
            ActivationRankingModel resultModel = new ActivationRankingModel()
            {
                Rows = data.Rows.Cast<DataRow>().Select(row => new ProcessRankModel
                {
                    Name = this.GetLocalizedResourceFromWfClassIdCatalog(new Guid(row["guidwfclass"].ToString()), Convert.ToString(row["processName"],CultureInfo.InvariantCulture)),
                    Id = Convert.ToInt32(row["processId"], CultureInfo.InvariantCulture), //Ids of process
                    Cases = Convert.ToInt32(row["cases"], CultureInfo.InvariantCulture),
                    Guid = row["guidWorkflow"].ToString()
                }).ToList()
            };

            return resultModel;
        }

        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter param = (FilterParameter)parameters;

            // Lists the cases counted for one process. Both branches apply the case-number
            // and state filters used by the ranking count.
            string sentenceTemplate = @"
  SELECT {CUSTOMIZED_COLUMNS} 
  FROM VWBA_WFE_WFCASE c 
  {DIMENSION_JOIN}
  {CUSTOMIZED_COLUMNS_JOIN}
  WHERE c.guidWorkflow = @processGuid 
  AND c.casCreationDate >= @dateFrom 
  AND c.casCreationDate <= @dateTo 
  {DIMENSION_CONDITION}
  AND c.hasCaseNumber = 1 
  AND c.idCaseState NOT IN (3,4,5)
UNION ALL
  SELECT {CUSTOMIZED_COLUMNS} 
  FROM BADSCLOSEDCASES c 
  {DIMENSION_JOIN}
  {CUSTOMIZED_COLUMNS_JOIN}
  WHERE c.guidWorkflow = @processGuid 
  AND c.casCreationDate >= @dateFrom 
  AND c.casCreationDate <= @dateTo 
  {DIMENSION_CONDITION}
  AND c.hasCaseNumber = 1 
  AND c.idCaseState <> 3";

            // This guid is bound as @processGuid and compared with c.guidWorkflow. It also selects
            // the customized columns and joins.
            Guid wfClassGuid = new Guid(param.ReportFilters.Process.Guid);
            sentenceTemplate = this.ApplyFilters(param, sentenceTemplate, "process", true);

            // These placeholders are replaced after ApplyFilters. The same select list and join
            // text go into both union branches, so the two branches return matching columns.
            sentenceTemplate = sentenceTemplate.Replace("{CUSTOMIZED_COLUMNS}", this.CustomizedColumnService.GetCaseListSelectFields(true, wfClassGuid, param.ReportFilters.DetailList.ReportName));
            sentenceTemplate = sentenceTemplate.Replace("{CUSTOMIZED_COLUMNS_JOIN}", this.CustomizedColumnService.GetCaseListCustomizedColumnJoins(wfClassGuid, CasesType.Both, true, true));

            QuerySentence sentence = new QuerySentence(sentenceTemplate);
            sentence.Params.Add(new QueryParam("@processGuid", EDataType.Guid, 36, wfClassGuid));

            DateTime dateFrom = Convert.ToDateTime(param.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));

            DateTime dateTo = Convert.ToDateTime(param.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            DataTable table = this.GetData(sentence, "CASETABLE");
            table.Locale = CultureInfo.InvariantCulture;

            DataSet dataSet = new DataSet();
            dataSet.Locale = CultureInfo.InvariantCulture;
            // Copy gives a table with no owning DataSet, because DataSet.Tables.Add rejects a
            // table that already belongs to another set.
            dataSet.Tables.Add(table.Copy());

            // This call comes after the table is added, because it configures the result list from
            // the DataSet it receives.
            this.CustomizedColumnService.ConfigureResultList(dataSet, true, wfClassGuid, PrireNor.Defs.EInstanceType.Case, param.ReportFilters.DetailList.ReportName, credential);

            return dataSet;
        }

        #endregion
    }
}
