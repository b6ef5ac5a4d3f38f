/*
 * Counts cases per workflow as on time, at risk or overdue, and lists the cases of one workflow
 * for drill-down. GetQuery fills the summary template with fixed state, join and active-workflow
 * clauses, plus date and ordering clauses from the database helper. The summary UNION ALLs three
 * counting selects with a zero-count row for each workflow, then sums them, so a workflow without
 * matching cases still appears with zeros. BuildModel turns each row into a ProcessModel with a
 * localized class name. GetDetailsQuery builds a separate case query whose date condition comes
 * from the detail list type chosen by column name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Injection.Factories;
using PrireNor.Analysis.ClientFacade.Reports.Services;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    /// <summary>
    /// Load Analysis
    /// </summary>
    internal class ProcessLoadAnalysisReport : QueryResolverBase
    {
        internal string query =
            @"    SELECT wfclsDisplayName, idWorkflow, SUM(ontime) ontime, sum(onrisk) onrisk, sum(overdue) overdue, idwfclass, guidWfClass 
                    FROM 
                    ( 
                        ( 
                        SELECT w.idWorkflow, wfc.idWfClass, wfc.wfclsDisplayName, count(*) ontime, 0 onrisk, 0 overdue, wfc.guidWfClass 
                        FROM VWBA_WFE_WFCASE c 
                        {WORKFLOW_JOIN} 
                        WHERE 1=1 
                        {CASE_STATE_CLAUSE} 
                        {WORKFLOW_ACTIVE_CLAUSE} 
                        AND c.casSolutionDate >= CASE WHEN w.atRiskTime IS NULL THEN @riskTime WHEN w.atRiskTime = 0 THEN @riskTime ELSE {AT_RISK_TIME_CLAUSE} END 
                        {WFCLASS_CLAUSE} 
                        GROUP BY wfc.wfclsDisplayName, wfc.idwfclass, w.idWorkflow, wfc.guidWfClass 
                        ) 
                        UNION ALL (
                        SELECT w.idWorkflow, wfc.idWfClass, wfc.wfclsDisplayName, 0 ontime, count(*) onrisk, 0 overdue, wfc.guidWfClass  
                        FROM VWBA_WFE_WFCASE c 
                        {WORKFLOW_JOIN} 
                        WHERE 1=1 
                        {CASE_STATE_CLAUSE} 
                        {WORKFLOW_ACTIVE_CLAUSE} 
                        AND c.casSolutionDate >= {CURRENT_DATE_CLAUSE}  
                        and c.casSolutionDate < CASE WHEN w.atRiskTime IS NULL THEN @riskTime WHEN w.atRiskTime = 0 THEN @riskTime ELSE {AT_RISK_TIME_CLAUSE} END 
                        {WFCLASS_CLAUSE}  
                        GROUP BY wfc.wfclsDisplayName, wfc.idwfclass, w.idWorkflow, wfc.guidWfClass 
                        ) 
                        UNION ALL ( 
                        SELECT w.idWorkflow, wfc.idWfClass, wfc.wfclsDisplayName, 0 ontime, 0 onrisk, count(*) overdue, wfc.guidWfClass  
                        FROM VWBA_WFE_WFCASE c 
                        {WORKFLOW_JOIN} 
                        WHERE 1=1
                        {CASE_STATE_CLAUSE} 
                        
                        {WORKFLOW_ACTIVE_CLAUSE} 
                        AND c.casSolutionDate < {CURRENT_DATE_CLAUSE}  
                        {WFCLASS_CLAUSE}  
                        GROUP BY wfc.wfclsDisplayName, wfc.idwfclass, w.idWorkflow, wfc.guidWfClass  
                        ) 
                        UNION ALL (   
                        SELECT w.idWorkflow, wfc.idWfClass, wfc.wfclsDisplayName, 0 ontime, 0 onrisk, 0 overdue, wfc.guidWfClass 
                        FROM WORKFLOW w 
                        INNER JOIN WFCLASS wfc on wfc.idWfClass = w.idWfClass 
                        WHERE 1=1 
                        {WORKFLOW_ACTIVE_CLAUSE} 
                        {WFCLASS_CLAUSE} 
                        )
                    ) SUBQUERY 
                    WHERE idworkflow NOT IN(SELECT t.idSubWorkflow
                            FROM TASK t
                            WHERE tskEmbedded = 1
                            AND t.idSubWorkflow IS NOT NULL )
                    GROUP BY wfclsDisplayName, idWfClass, idWorkflow, guidWfClass   
                    {ORDERBY_CLAUSE} ";

         internal string DetailQuery =
            " SELECT DISTINCT {CUSTOMIZED_COLUMNS} " +
            " FROM VWBA_WFE_WFCASE c " +
            " {DIMENSION_JOIN} " +
            " {CUSTOMIZED_COLUMNS_JOIN} " +
            " WHERE 1=1 AND c.idWorkflow = @processId " +
            " {CASE_STATE_CLAUSE} " +
            " {DATE_CONDITION} " +
            " {DIMENSION_CONDITION} " +
            " {ORDERBY_CLAUSE} ";

         /// <summary>
         /// Shared by the summary and the detail query, so both count the same set of case states,
         /// and only cases that have a case number.
         /// </summary>
         private const string _caseStateClause = " AND c.idcasestate IN (1, 2, 6) " + " AND c.hasCaseNumber = 1 ";
         /// <summary>
         /// Used in every part of the summary, including the zero-count part, so inactive workflows
         /// appear in no bucket.
         /// </summary>
         private const string _isWorkflowActiveClause = " AND w.wfActive=1 ";
         /// <summary>
         /// Provides the w and wfc aliases that the at-risk boundary, the active clause and the
         /// class columns refer to.
         /// </summary>
         private const string _workflowJoin = " INNER JOIN WORKFLOW w on w.idWorkflow = c.idworkflow " +
                 " INNER JOIN WFCLASS wfc on wfc.idWfClass = w.idWfClass ";

        public ProcessLoadAnalysisReport(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authorizationManager,
            IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authorizationManager, dimensionSolver, detailListFactory, customizedColumnService)
        { }

        /// <summary>
        /// Returns the query builded with filters
        /// </summary>
        /// <param name="parameters">Custom parameters</param>
        /// <param name="helper">DbFactory helper</param>
        /// <param name="credential">Credential Info.</param>
        /// <returns></returns>
        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filterParameters = (FilterParameter)parameters;
            // ApplyFilters runs first, then each Replace fills every occurrence, so clauses
            // repeated across the four selects are all filled at once.
            string execQuery = ApplyFilters(filterParameters, query, "process", true)
                .Replace("{CASE_STATE_CLAUSE}", _caseStateClause)
                .Replace("{WORKFLOW_ACTIVE_CLAUSE}", _isWorkflowActiveClause)
                .Replace("{WORKFLOW_JOIN}", _workflowJoin)
                .Replace("{AT_RISK_TIME_CLAUSE}", helper.GetDateAddClause("w", "atRisktime"))
                .Replace("{CURRENT_DATE_CLAUSE}", helper.GetCurrentDateClause())
                .Replace("{ORDERBY_CLAUSE}", helper.GetOrderByClause())
                .Replace("{WFCLASS_CLAUSE}", GetWorkflowsClause(credential));

            // Midnight at the start of tomorrow, by the server's local date; it is the risk
            // boundary for workflows without an at-risk time.
            return new QuerySentence(execQuery)
            {
                Params =
                {
                    new QueryParam("@riskTime", EDataType.DateTime, 8, DateTime.Today.AddDays(1))
                }
            };
        }

        /// <summary>
        /// Builds a ProcessModel from the query results
        /// </summary>
        /// <param name="data">query results</param>
        /// <returns>Process List model built</returns>
        protected override IModel BuildModel(DataTable data)
        {
            // Each summary row becomes one ProcessModel; the class name comes from the resource
            // catalog by class GUID and "DisplayName", with the stored display name passed along.
            var model = new ProcessListModel();

            foreach (DataRow row in data.Rows)
            {
                var idWfClass = Convert.ToInt32(row["idWfClass"]);
                var wfClassResourceName = this.LocalizationManager.GetResourceCatalog(new Guid(row["guidWfClass"].ToString()), "DisplayName",
                    row["wfclsdisplayname"].ToString());
                model.Rows.Add(new ProcessModel
                {
                    ProcessId = Convert.ToInt32(row["idWorkflow"]),
                    ProcessName = wfClassResourceName,
                    Ontime = Convert.ToInt32(row["ontime"]),
                    Onrisk = Convert.ToInt32(row["onrisk"]),
                    Overdue = Convert.ToInt32(row["overdue"])
                });
            }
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

            // The detail list type is picked by the clicked column's name; it supplies the date
            // clause on c.cassolutiondate and the parameters that clause needs.
            var detailList = DetailListFactory.GetInstance(reportParameters.ReportFilters.DetailList.ColumnName)
                .GetDetailListTypeClause("c.cassolutiondate", reportParameters.ReportFilters.Process.Id);

            var execQuery = ApplyFilters(reportParameters, DetailQuery, "process", true);
            var customColumns = CustomizedColumnService.GetCaseListSelectFields(true, reportParameters.ReportFilters.Process.Id, reportParameters.ReportFilters.DetailList.ReportName);

            execQuery = execQuery.Replace("{CASE_STATE_CLAUSE}", _caseStateClause);
            execQuery = execQuery.Replace("{CUSTOMIZED_COLUMNS}", customColumns);
            execQuery = execQuery.Replace("{CUSTOMIZED_COLUMNS_JOIN}", CustomizedColumnService.GetCaseListCustomizedColumnJoins(reportParameters.ReportFilters.Process.Id, CasesType.Both, true, false));
            // The customized-column join can repeat table aliases already in the template; this
            // base call removes the duplicates.
            execQuery = RemoveDuplicatedTableAliasWorkflow(execQuery);

            execQuery = execQuery.Replace("{DATE_CONDITION}", detailList.Clause);
            execQuery = execQuery.Replace("{ORDERBY_CLAUSE}", " ORDER BY c.radNumber");

            var sentence = new QuerySentence(execQuery);

            // Parameter collection
            sentence.Params.Add(new QueryParam("@processId", EDataType.Int, 4, reportParameters.ReportFilters.Process.Id));

            // The detail list's parameters are added after @processId because its clause is pasted
            // into the same query.
            sentence.Params.AddRange(detailList.Params);

            var data = GetData(sentence, "CASETABLE"); // Execute query

            var ds = new DataSet();

            // Copy gives a table that belongs to no DataSet, since a DataTable already held by one
            // DataSet cannot be added to another.
            ds.Tables.Add(data.Copy());

            CustomizedColumnService.ConfigureResultList(ds, true, reportParameters.ReportFilters.Process.Id, EInstanceType.Case, reportParameters.ReportFilters.DetailList.ReportName, credential);

            return ds;
        }
    }
}
