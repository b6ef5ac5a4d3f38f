/*
 * Computes the average worked duration of each task in one process, over closed cases solved
 * within a date range. GetQuery binds the process guid and the date bounds, and the rows come back
 * with widuration set to 0. BuildModel then has CalcInstanceDurations overwrite that column for
 * each work item using the working-time schema. GetAggregatedDurations averages the column per
 * idTask, and each average becomes one item of the model. The DataTable is changed in place, so
 * the two steps must run in that order.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using PrireNor.Defs;
using Prirenor.DA.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart
{
    internal class AnalyticsTaskDurations : QueryResolverBase
    {
        /// <summary>
        /// Work items come from BADSCLOSEDCASEACTIVITIES and from VWBA_DS_WORKITEMCL, the latter
        /// only for cases listed in VWBA_WFE_WFCASE, and are joined to closed cases and to tasks.
        /// The constant 0 widuration reserves a column that CalcInstanceDurations fills later. Only
        /// rows with work item state 4 and case state 5 are returned.
        /// </summary>
        internal const string query = @"   SELECT  t.idTask,
            t.guidTask,
            wiEntryDate,
            wiSolutionDate,
            0 widuration
    FROM (
            SELECT idWorkItem, idCase, guidCase, idTask, guidTask, idState as idWorkItemState, wiEntryDate, wiEstimatedSolutionDate, wiSolutionDate
            FROM BADSCLOSEDCASEACTIVITIES
            UNION ALL
            SELECT idWorkItem, idCase, guidCase, idTask, guidTask, idWorkItemState, wiEntryDate, wiEstimatedSolutionDate, wiSolutionDate
            FROM VWBA_DS_WORKITEMCL
            WHERE VWBA_DS_WORKITEMCL.guidCase IN ( SELECT caseGUID FROM VWBA_WFE_WFCASE )) wi
    INNER JOIN BADSCLOSEDCASES c ON c.guidCase = wi.guidCase
    INNER JOIN TASK t on t.guidTask = wi.guidTask
    {DIMENSION_JOIN}
    WHERE t.guidWorkflow = @processGuid
    AND wi.idworkitemstate = 4
    AND c.idcasestate = 5
    AND casSolutionDate >= @dateFrom
    AND casSolutionDate <= @dateTo
    {DIMENSION_CONDITION} ";

        public AnalyticsTaskDurations(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
        }

        private void CalcInstanceDurations(DataTable data)
        {
            foreach (DataRow row in data.Rows)
            {
                // A row missing either date keeps 0, and that 0 still counts toward its task's
                // average later.
                var widuration = 0.0;

                if (row["wiEntryDate"] != (object)DBNull.Value && row["wiSolutionDate"] != (object)DBNull.Value)
                {
                    widuration = WorkingTimeSchemaHelper.GetTimeWorkedWithSchema(
                            Convert.ToDateTime(row["wiEntryDate"], CultureInfo.InvariantCulture),
                            Convert.ToDateTime(row["wiSolutionDate"], CultureInfo.InvariantCulture));
                }

                // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                // number: 2.5 becomes 2 and 3.5 becomes 4.
                row["widuration"] = Convert.ToInt32(widuration);
            }
        }

        /// <summary>
        /// Averages widuration per idTask in two passes. The first pass keeps a running sum and a
        /// row count keyed by task id, and the second divides sum by count. Example: task 7 with
        /// rows 4, 6 and 0 gives 10 / 3 ≈ 3.33. An empty table yields an empty Hashtable.
        /// </summary>
        private Hashtable GetAggregatedDurations(DataTable data)
        {
            Hashtable dict = new Hashtable();
            Hashtable count = new Hashtable();

            foreach (DataRow row in data.Rows)
            {
                int idTask = Convert.ToInt32(row["idTask"], CultureInfo.InvariantCulture);
                double duration = Convert.ToDouble(row["widuration"], CultureInfo.InvariantCulture);

                if (dict.Contains(idTask))
                {
                    dict[idTask] = Convert.ToDouble(dict[idTask], CultureInfo.InvariantCulture) + duration;
                    count[idTask] = 1 + Convert.ToInt32(count[idTask], CultureInfo.InvariantCulture);
                }
                else
                {
                    dict[idTask] = duration;
                    count[idTask] = 1;
                }
            }

            Hashtable data2 = new Hashtable();
            foreach (int idTask in dict.Keys)
            {
                // Every key was given a count of at least 1 in the first pass, so the division
                // never divides by zero.
                data2[idTask] = Convert.ToDouble(dict[idTask], CultureInfo.InvariantCulture) / Convert.ToDouble(count[idTask], CultureInfo.InvariantCulture);

            }

            return data2;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter filters = (FilterParameter)parameters;

            QuerySentence sentence = new QuerySentence(ApplyFilters(filters, query, "process"))
            {
                Params = { new QueryParam("@processGuid", EDataType.VarChar, 36, new Guid(filters.ReportFilters.Process.Guid))}
            };

            DateTime DateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, DateFrom));

            // One day is added so that the <= bound on casSolutionDate takes in the whole last
            // day: a DateTo of day D becomes midnight at the start of D+1.
            DateTime dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return sentence;
        }

        protected override IModel BuildModel(DataTable data)
        {
            AnalyticsTaskDurationsModel model = new AnalyticsTaskDurationsModel();

            // This must run before aggregation, because the query itself only returns 0 in
            // widuration.
            CalcInstanceDurations(data);

            // Each key is a boxed int task id and each value its average duration, so an empty
            // table produces a model with no items.
            Hashtable dict = GetAggregatedDurations(data);

            foreach (var key in dict.Keys)
            {
                int idTask = Convert.ToInt32(key, CultureInfo.InvariantCulture);

                AnalyticsTaskDurationItem item = new AnalyticsTaskDurationItem
                {
                    IdTask = idTask,
                    Duration = Convert.ToDouble(dict[key], CultureInfo.InvariantCulture)
                };

                model.Items.Add(item);
            }

            return model;
        }

        protected override System.Data.DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            throw new NotImplementedException();
        }
    }
}
