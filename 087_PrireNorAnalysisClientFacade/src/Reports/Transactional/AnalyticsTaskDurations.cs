/*
 * Computes, for each task of one process, the average working time of its work items whose cases
 * were solved in the date window. GetQuery returns one row per work item with its entry and
 * solution dates and a widuration column that is always 0. BuildModel first writes each row's
 * working time into that column, then averages it per task and emits one AnalyticsTaskDurationItem
 * per task. The working time is computed in .NET by WorkingTimeSchemaHelper, not in SQL.
 */
using PrireNor.Defs;
using PrireNor.UI;
using System.Collections;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using System;
using System.Globalization;
using Prirenor.Injection;
using Prirenor.Settings;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    class AnalyticsTaskDurations : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// The literal 0 widuration gives the result table a column that CalcInstanceDurations
        /// later overwrites. Only work items in state 4 of cases in state 5 are read, and
        /// casSolutionDate bounds the window.
        /// </summary>
        internal const string query = @"   SELECT t.idTask, wiEntryDate, wiSolutionDate, 0 widuration" + 
                                        "    FROM VWBA_WFE_WORKITEMCL wi" +
                                        "    INNER JOIN VWBA_WFE_WFCASECL c ON c.idCase = wi.idcase" +
                                        "    INNER JOIN TASK t on t.idtask = wi.idtask" +
                                        "    {DIMENSION_JOIN}" +
                                        "    WHERE t.idWorkflow = @processId" +
                                        "    AND wi.idworkitemstate = 4" +
                                        "    AND c.idcasestate = 5" +
                                        "    AND casSolutionDate >= @dateFrom" +
                                        "    AND casSolutionDate <= @dateTo" +
                                        "    {DIMENSION_CONDITION} ";

        public AnalyticsTaskDurations(IDatabaseFacadeHelperFactory factory,
            ILocalizationManager manager,
            IAuthorizationManager authManager,
            IFilterDimensionManager dimensionSolver,
            IDetailListFactory detailListFactory,
            ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
        }

        /// <summary>
        /// Rewrites widuration in place for every row. Convert.ToInt32 rounds halves to even, so
        /// 2.5 gives 2 and 3.5 gives 4. A row missing either date gets 0 and still counts as an
        /// instance in the average.
        /// </summary>
        void CalcInstanceDurations(DataTable data)
        {
            foreach (DataRow row in data.Rows)
            {
                var workingTime = 0.0;
                if (row["wiEntryDate"] != DBNull.Value && row["wiSolutionDate"] != DBNull.Value)
                {
                    workingTime = WorkingTimeSchemaHelper.GetTimeWorkedWithSchema(Convert.ToDateTime(row["wiEntryDate"], CultureInfo.InvariantCulture),
                        Convert.ToDateTime(row["wiSolutionDate"], CultureInfo.InvariantCulture));
                }

                row["widuration"] = Convert.ToInt32(workingTime);
            }
        }

        /// <summary>
        /// Averages widuration per idTask in two passes: the first sums durations and counts rows
        /// per task, and the second divides. Example: task 7 rows of 10, 20 and 0 give 30 over 3,
        /// which is 10. Every key has a count of at least 1, so the division is never by zero.
        /// </summary>
        Hashtable GetAggregatedDurations(DataTable dtInstanceTable)
        {
            var htAddDurations = new Hashtable();// almacena la sumatoria de la duración de la tarea con id task
            var htAddInstances = new Hashtable();//almacena el número de instancias atendidas por la tarea con id task

            //calcula las tablas htAddDurations y htAddInstances
            foreach (DataRow row in dtInstanceTable.Rows)
            {
                var idTask = Convert.ToInt32(row["idTask"], CultureInfo.InvariantCulture);
                var workingTime = Convert.ToDouble(row["widuration"], CultureInfo.InvariantCulture);
                if (htAddDurations.Contains(idTask))
                {
                    htAddDurations[idTask] = Convert.ToDouble(htAddDurations[idTask], CultureInfo.InvariantCulture) + workingTime;
                    htAddInstances[idTask] = 1 + Convert.ToInt32(htAddInstances[idTask], CultureInfo.InvariantCulture);
                }
                else
                {
                    htAddDurations[idTask] = workingTime;
                    htAddInstances[idTask] = 1;
                }
            }

            var htDuration = new Hashtable();

            foreach (int idTask in htAddDurations.Keys)
            {
                htDuration[idTask] = Convert.ToDouble(htAddDurations[idTask], CultureInfo.InvariantCulture) /
                                    Convert.ToDouble(htAddInstances[idTask], CultureInfo.InvariantCulture);
            }

            return htDuration;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter fParameters = (FilterParameter) parameters;
            const string sqlQuery = AnalyticsTaskDurations.query;

            // Uses the "process" filter kind, and the template has only the dimension placeholders
            // to fill. @processId, @dateFrom and @dateTo match the fixed clauses in the query.
            var query = new QuerySentence(
                ApplyFilters(fParameters, sqlQuery, "process", true))
                {
                    Params = { new QueryParam("@processId", EDataType.Int, 4, fParameters.ReportFilters.Process.Id) }
                };

            var dateFrom = Convert.ToDateTime(fParameters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            query.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));
            // One extra day makes DateTo cover its whole day, matching the other reports.
            var dateTo = Convert.ToDateTime(fParameters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            query.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return query;
        }

        protected override IModel BuildModel(DataTable data)
        {
            var analyticsTaskDurationModel = new AnalyticsTaskDurationsModel();
            // Must run before GetAggregatedDurations, since the query returns widuration as 0 for
            // every row.
            CalcInstanceDurations(data);
            var htDurations = GetAggregatedDurations(data);
            // Items follow the Hashtable's enumeration order, which is not sorted by task id.
            foreach (var de in htDurations.Keys)
            {
                var idTask = Convert.ToInt32(de, CultureInfo.InvariantCulture);
                var taskDuration = new AnalyticsTaskDurationItem
                {
                    IdTask = idTask,
                    Duration = Convert.ToDouble(htDurations[de], CultureInfo.InvariantCulture)
                };
                analyticsTaskDurationModel.Items.Add(taskDuration);
            }

            return analyticsTaskDurationModel;
        }
    }
}
