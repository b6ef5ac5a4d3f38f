/*
 * Computes scheduler work item statistics over a date range by running the SQL texts in
 * SchedulerStatisticsQueries through a data provider from UtilServer. ExecuteAverageQuery reads
 * one scalar average, and ExecuteAverageGroupedByWorkflowAndTask turns each result row into a
 * SchedulerStatisticDetailVO. The two per-minute methods first fetch the overall average and only
 * when it is above zero run the grouped query for details; AverageTimeInProcessingQueue returns
 * the grouped rows directly. Each query call opens and disposes its own provider.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;

namespace PrireNor.Scheduler.Statistics
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class SchedulerStatistics : ISchedulerStatistics
    {
        private const string START_DATE_PARAMETER_NAME = "@StartDate";
        private const string END_DATE_PARAMETER_NAME = "@EndDate";
        /// <summary>
        /// Used both as the result table name passed to RunQuery and as the key read back from
        /// Tables.
        /// </summary>
        private const string AVERAGE_TABLE_NAME = "AVERAGE_TABLE";

        /// <summary>
        ///     Get average of Tasks by minute creates. Foreach task of workflows.
        /// </summary>
        public SchedulerStatisticVO AsyncTasksCreatedByMinute(DateTime startDate, DateTime endDate)
        {
            SchedulerStatisticVO schedulerStatisticVo = this.ExecuteAverageQuery(startDate, endDate, SchedulerStatisticsQueries.AVERAGE_ASYNC_TASKS_CREATED_BY_MINUTE);
            // An empty range gives a NULL average, read as 0, so the grouped query is skipped and
            // Details stays null, which the JSON output then omits.
            if (schedulerStatisticVo.Average > 0)
            {
                schedulerStatisticVo.Details = this.ExecuteAverageGroupedByWorkflowAndTask(startDate, endDate, SchedulerStatisticsQueries.AVERAGE_ASYNC_TASK_CREATED_BY_MINUTE_GROUPED_BY_WORKFLOW_AND_TASK);
            }

            return schedulerStatisticVo;
        }

        /// <summary>
        ///     Get average of Tasks by minute processed. Foreach task of workflows.
        /// </summary>
        public SchedulerStatisticVO AsyncTasksProcessedByMinute(DateTime startDate, DateTime endDate)
        {
            SchedulerStatisticVO schedulerStatisticVo = this.ExecuteAverageQuery(startDate, endDate, SchedulerStatisticsQueries.AVERAGE_ASYNC_TASKS_PROCESSED_BY_MINUTE);
            // Same gate as above, applied to processed work items.
            if (schedulerStatisticVo.Average > 0)
            {
                schedulerStatisticVo.Details = this.ExecuteAverageGroupedByWorkflowAndTask(startDate, endDate, SchedulerStatisticsQueries.AVERAGE_ASYNC_TASKS_PROCESSED_BY_MINUTE_GROUPED_BY_WORKFLOW_AND_TASK);
            }

            return schedulerStatisticVo;
        }

        /// <summary>
        ///     Calculate the average time between workitem creates and workitem processed in milliseconds.
        /// </summary>
        /// <returns>returns the average time per workflow and task.</returns>
        public List<SchedulerStatisticDetailVO> AverageTimeInProcessingQueue(DateTime startDate, DateTime endDate)
        {
            // No overall average is computed here; rows come straight from the grouped query, one
            // per workflow class and task.
            return this.ExecuteAverageGroupedByWorkflowAndTask(startDate, endDate, SchedulerStatisticsQueries.AVERAGE_TIME_IN_PROCESSING_QUEUE);
        }

        private SchedulerStatisticVO ExecuteAverageQuery(DateTime startDate, DateTime endDate, string query)
        {
            using (IDataProvider dataProvider = global::PrireNor.Defs.UtilServer.CreateDataProvider())
            {
                SchedulerStatisticVO schedulerStatisticVo = new SchedulerStatisticVO();

                dataProvider.AddParameter(START_DATE_PARAMETER_NAME, EDataType.DateTime, 8, startDate);
                dataProvider.AddParameter(END_DATE_PARAMETER_NAME, EDataType.DateTime, 8, endDate);

                object average = dataProvider.RunQueryScalar(query);
                // AVG over no rows comes back as DBNull; it becomes 0 instead of reaching
                // Convert.ToInt64, which throws InvalidCastException on DBNull.
                if (average.GetType() == typeof(DBNull))
                {
                    schedulerStatisticVo.Average = this.ToLong(0);
                }
                else
                {
                    schedulerStatisticVo.Average = this.ToLong(average);
                }

                return schedulerStatisticVo;
            }
        }

        private List<SchedulerStatisticDetailVO> ExecuteAverageGroupedByWorkflowAndTask(DateTime startDate, DateTime endDate, string query)
        {
            // Created before the provider, so a query with no rows yields an empty list, never
            // null.
            List<SchedulerStatisticDetailVO> schedulerStatisticDetails = new List<SchedulerStatisticDetailVO>();
            using (IDataProvider dataProvider = global::PrireNor.Defs.UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter(START_DATE_PARAMETER_NAME, EDataType.DateTime, 8, startDate);
                dataProvider.AddParameter(END_DATE_PARAMETER_NAME, EDataType.DateTime, 8, endDate);

                var resultQuery = dataProvider.RunQuery(query, AVERAGE_TABLE_NAME);

                foreach (System.Data.DataRow row in resultQuery.Tables[AVERAGE_TABLE_NAME].Rows)
                {
                    // A NULL Average, as when no work item in the group has a solution date, is
                    // stored as 0 instead of failing the conversion.
                    object average = row["Average"];
                    if (average.GetType() == typeof(DBNull))
                    {
                        average = this.ToLong(0);
                    }

                    // Column names must match the query aliases wfClsDisplayName, tskDisplayName,
                    // guidTask and Average; the Guid constructor throws FormatException if
                    // guidTask does not hold a Guid string.
                    schedulerStatisticDetails.Add(
                        new SchedulerStatisticDetailVO()
                        {
                            WfClassDisplayName = row["wfClsDisplayName"].ToString(),
                            TskDisplayName = row["tskDisplayName"].ToString(),
                            GuidTask = new Guid(row["guidTask"].ToString()),
                            Average = this.ToLong(average)
                        });
                }
            }

            return schedulerStatisticDetails;
        }

        /// <summary>
        /// Convert.ToInt64 accepts whatever numeric type the provider returns; for example, a
        /// decimal 2.5 becomes 2, since it rounds to the nearest even number.
        /// </summary>
        private long ToLong(object v)
        {
            return Convert.ToInt64(v);
        }
    }
}
