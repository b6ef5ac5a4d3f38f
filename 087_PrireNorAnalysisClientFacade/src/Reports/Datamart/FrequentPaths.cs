/*
 * Finds the transition paths that closed cases of one process most often took within a date range,
 * and lists the cases behind one chosen path. GetQuery loads every transition history row, ordered
 * by case number and then history id, together with customized case-list columns.
 * ProcessPathHelper.GetAllPaths groups those rows into paths. BuildModel keeps the ten paths with
 * the most cases and expands each path's transitions into task and transition guids.
 * GetDetailsQuery reruns the query, finds the path with the requested PathIndex, and reduces the
 * rows to one per case on that path for the detail table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using PrireNor.Defs;
using Prirenor.BusinessEntities.Processes;
using Prirenor.DA.Defs;
using Prirenor.DataServices;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart
{
    class FrequentPaths : QueryResolverBase
    {
        /// <summary>
        /// The ORDER BY keeps each case's transitions together and in history order; both path
        /// grouping and the removal of repeated rows in GetDetailsQuery depend on it.
        /// </summary>
        internal const string query = @"   
    SELECT tl.idTransition, tl.guidTransition, {CUSTOMIZED_COLUMNS} 
    FROM BADSTRANSITIONHISTORY tl  
    INNER JOIN TRANSITION t on t.guidTransition = tl.guidTransition
    INNER JOIN BADSCLOSEDCASES c on c.guidCase = tl.guidCase
    {DIMENSION_JOIN}
    {CUSTOMIZED_COLUMNS_JOIN}
    WHERE t.idWorkflow = @processId
    AND c.idcasestate = 5
    AND casSolutionDate >= @dateFrom
    AND casSolutionDate <= @dateTo
    {DIMENSION_CONDITION}
    ORDER BY c.radNumber, tl.idTransitionHistory ";

        public FrequentPaths(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
        }

        /// <summary>
        /// Turns transition ids into a flat guid list. For each transition it adds the from-task
        /// guid if there is one, then the transition guid, then the to-task guid if there is one.
        /// Example: transitions A→B and B→C give A, t1, B, B, t2, C, so a task shared by two
        /// transitions appears twice. Each id costs one transition lookup plus up to two task
        /// lookups.
        /// </summary>
        private List<string> GetCodedPathWithTask(IEnumerable<string> transitionList)
        {
            var provider = UtilServer.CreateDataProvider();
            var dataSvcs = DataContext.GetCustomDataContext(provider.DatabaseConfiguration);

            List<string> ret = new List<string>();
            foreach (string id in transitionList)
            {
                // Ids are parsed with the invariant culture, and a non-numeric entry throws
                // FormatException.
                Transition transition = dataSvcs.Processes.GetTransition(Convert.ToInt32(id, CultureInfo.InvariantCulture));
                if (transition.IdTaskFrom != null)
                {
                    var t = dataSvcs.Processes.GetTask((int)transition.IdTaskFrom);
                    ret.Add(t.Guid.ToString());
                }

                ret.Add(transition.Guid.ToString());

                if (transition.IdTaskTo != null)
                {
                    var t = dataSvcs.Processes.GetTask((int)transition.IdTaskTo);
                    ret.Add(t.Guid.ToString());
                }
            }

            return ret;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter filters = (FilterParameter)parameters;

            // Both customized-column tokens are replaced after ApplyFilters, using the process id
            // and this report's name.
            var sql = ApplyFilters((FilterParameter)parameters, query, "process")
                .Replace("{CUSTOMIZED_COLUMNS}", this.CustomizedColumnService.GetCaseListSelectFields(true, filters.ReportFilters.Process.Id, "Analytics.Process.FrequentPaths"))
                .Replace("{CUSTOMIZED_COLUMNS_JOIN}", this.CustomizedColumnService.GetCaseListCustomizedColumnJoins(filters.ReportFilters.Process.Id, CasesType.Both, true, true));

            QuerySentence sentence = new QuerySentence(sql)
            {
                Params = { new QueryParam("@processId", EDataType.Int, 4, filters.ReportFilters.Process.Id)}
            };

            DateTime DateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, DateFrom));

            // Adding one day lets the <= bound take in the whole last day: a DateTo of day D
            // becomes midnight at the start of D+1.
            DateTime dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return sentence;
        }

        protected override IModel BuildModel(DataTable data)
        {
            ProcessPathHelper pathHelper = new ProcessPathHelper();
            Hashtable dict = pathHelper.GetAllPaths(data);
            PathInformationModel model = new PathInformationModel();

            // Paths are ranked by their number of cases and only the top ten are kept. Among paths
            // with equal counts the order follows Hashtable key order, which is not defined.
            var list =
                dict.Keys.Cast<string>().Select(key => (PathInformation)dict[key])
                    .OrderByDescending(information => information.CaseList.Count)
                    .Take(10);

            model.Rows =
                (from row in list
                 select new FrequentPathsItemModel()
                 {
                     PathIndex = row.PathIndex,
                     Cases = row.CaseList.Count,
                     CodedPath = GetCodedPathWithTask(row.CodedPath.Split(new[] { ',' }))
                 }).ToList();

            return model;
        }

        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter p = (FilterParameter)parameters;

            ProcessPathHelper pathHelper = new ProcessPathHelper();
            // The query runs again from scratch, so these PathIndex values match the ones
            // BuildModel produced only if the underlying data has not changed between the two
            // calls.
            var query = GetQuery(parameters, helper, credential);
            var data = GetData(query, "data");

            var dict = pathHelper.GetAllPaths(data);
            // The requested column index is matched against PathIndex, not against a position in
            // the top-ten list.
            int index = p.ReportFilters.DetailList.ColumnIndex;

            PathInformation information = null;
            foreach (var key in dict.Keys)
            {
                var i = (PathInformation)dict[key];

                if (i.PathIndex != index) continue;

                information = i;
                break;
            }

            // If no path has the requested index, no detail set is returned.
            if (information == null)
            {
                return null;
            }

            var toDelete = new List<DataRow>();

            // Starting from -1 ensures the first row is never treated as a repeat.
            int lastIdCase = -1;

            for (var rowsIndex = 0; rowsIndex < data.Rows.Count; rowsIndex++)
            {
                var row = data.Rows[rowsIndex];
                int idCase = Convert.ToInt32(row["idcase"], CultureInfo.InvariantCulture);

                // Because rows are ordered by case, repeats of a case are adjacent, and only the
                // first row of each case is kept. Example: idcase 5, 5, 8 with only case 5 on the
                // path keeps just the first row.
                if (idCase == lastIdCase)
                {
                    toDelete.Add(row);
                    continue;
                }

                lastIdCase = idCase;

                if (!information.CaseList.Contains(idCase))
                {
                    toDelete.Add(row);
                }
            }

            // Rows are collected first and removed afterwards, because removing them inside the
            // indexed loop would shift the rows still waiting to be read.
            foreach (DataRow row in toDelete)
            {
                data.Rows.Remove(row);
            }

            // Clone copies the schema without any rows. The idTransition column is then dropped,
            // and each kept row is copied column by column, by name, into the new CASETABLE.
            DataTable dtTransitionHistory = data.Clone();
            dtTransitionHistory.TableName = "CASETABLE";
            dtTransitionHistory.Columns.Remove("idTransition");

            for (int rowsIndex = 0; rowsIndex < data.Rows.Count; rowsIndex++)
            {
                var row = data.Rows[rowsIndex];
                DataRow dr = dtTransitionHistory.NewRow();
                for (int i = 0; i < dtTransitionHistory.Columns.Count; i++)
                {
                    string columnName = dtTransitionHistory.Columns[i].ColumnName;
                    dr[columnName] = row[columnName];
                }
                dtTransitionHistory.Rows.Add(dr);
            }

            DataSet ds = new DataSet();
            ds.Tables.Add(dtTransitionHistory);

            var processGuid = new Guid(p.ReportFilters.Process.Guid);
            // The finished set is passed to the customized-column service along with the process
            // guid and the report name from the detail list.
            this.CustomizedColumnService.ConfigureResultList(ds, true, processGuid, EInstanceType.Case, p.ReportFilters.DetailList.ReportName, credential);

            return ds;
        }
    }
}
