/*
 * Holds the SQL Server texts that SchedulerStatistics runs, each bound to @StartDate and @EndDate
 * with BETWEEN, so both ends are included. The per-minute queries bucket WORKITEM rows by minute
 * with FORMAT 'yyyyMMddHHmm', count each bucket, then average the counts; all filter to
 * asynchronous tasks with idTaskType 3. The grouped variants add workflow class and task columns
 * so each row feeds one SchedulerStatisticDetailVO.
 */
namespace PrireNor.Scheduler.Statistics
{
    public class SchedulerStatisticsQueries
    {
        /// <summary>
        /// Only minutes with at least one work item form a bucket: 3 items at 10:00 and 1 at 10:05
        /// give AVG(3, 1) = 2, not 4 spread over six minutes; AVG on integer counts also truncates,
        /// so 3 and 2 give 2.
        /// </summary>
        public const string AVERAGE_ASYNC_TASKS_CREATED_BY_MINUTE = "SELECT AVG(AsyncCreated) AsyncCreatedbyMinute FROM (SELECT FORMAT( w.wiEntryDate, 'yyyyMMddHHmm' ) SpecMin, COUNT(*) AsyncCreated FROM WORKITEM W INNER JOIN TASK T ON w.idTask = t.idTask WHERE 1=1 AND t.idTaskType IN (3) AND t.tskIsAsynchTask = 1 AND w.wiEntryDate BETWEEN @StartDate AND @EndDate GROUP BY FORMAT( w.wiEntryDate, 'yyyyMMddHHmm' ) ) AS AsyncCreatedbyMin";

        /// <summary>
        /// The inner grouping keys include guidTask, so two tasks sharing a display name still get
        /// separate rows; the outer aliases must match the columns SchedulerStatistics reads.
        /// </summary>
        public const string AVERAGE_ASYNC_TASK_CREATED_BY_MINUTE_GROUPED_BY_WORKFLOW_AND_TASK = "SELECT wfClsDisplayName, tskDisplayName, guidTask,  AVG(AsyncCreated) Average  FROM (SELECT c.wfClsDisplayName, t.tskDisplayName, t.guidTask , FORMAT(w.wiEntryDate, 'yyyyMMddHHmm' ) SpecMin, COUNT(*) AsyncCreated FROM WORKITEM W INNER JOIN TASK T ON w.idTask = t.idTask INNER JOIN WORKFLOW WF ON wf.idWorkflow = t.idWorkflow INNER JOIN WFCLASS C ON c.idWfClass = wf.idWFClass WHERE 1=1 AND t.idTaskType IN (3) AND t.tskIsAsynchTask = 1 AND w.wiEntryDate BETWEEN @StartDate AND @EndDate GROUP BY c.wfClsDisplayName, t.tskDisplayName, guidTask, FORMAT(w.wiEntryDate, 'yyyyMMddHHmm' ) ) AS AsyncCreatedbyMin GROUP BY wfClsDisplayName, tskDisplayName,guidTask";

        /// <summary>
        /// Buckets by solution date instead of entry date, so work items without a solution date
        /// drop out; the inner joins to TASKTYPE, WORKFLOW and WFCLASS also drop rows that lack a
        /// match there.
        /// </summary>
        public const string AVERAGE_ASYNC_TASKS_PROCESSED_BY_MINUTE = "SELECT AVG(AsyncProcessed) AsyncProcesedbyMinute FROM (SELECT FORMAT( w.wiSolutionDate, 'yyyyMMddHHmm' ) SpecMin, COUNT(*) AsyncProcessed FROM WORKITEM W INNER JOIN TASK T ON w.idTask = t.idTask INNER JOIN TASKTYPE TT ON tt.idTaskType = t.idTaskType INNER JOIN WORKFLOW WF ON wf.idWorkflow = t.idWorkflow INNER JOIN WFCLASS C ON c.idWfClass = wf.idWFClass WHERE 1=1 AND t.idTaskType IN (3) AND t.tskIsAsynchTask = 1 AND w.wiSolutionDate  BETWEEN @StartDate AND @EndDate  GROUP BY FORMAT( w.wiSolutionDate, 'yyyyMMddHHmm' ) ) AS AsyncProcessedbyMin";

        /// <summary>
        /// Same solution-date buckets as the scalar processed query, split per workflow class and
        /// task.
        /// </summary>
        public const string AVERAGE_ASYNC_TASKS_PROCESSED_BY_MINUTE_GROUPED_BY_WORKFLOW_AND_TASK = "SELECT wfClsDisplayName, tskDisplayName, guidTask,  AVG(AsyncProcessed) Average  FROM (SELECT c.wfClsDisplayName, t.tskDisplayName, t.guidTask , FORMAT(w.wiSolutionDate, 'yyyyMMddHHmm' ) SpecMin, COUNT(*) AsyncProcessed FROM WORKITEM W INNER JOIN TASK T ON w.idTask = t.idTask INNER JOIN TASKTYPE TT ON tt.idTaskType = t.idTaskType INNER JOIN WORKFLOW WF ON wf.idWorkflow = t.idWorkflow INNER JOIN WFCLASS C ON c.idWfClass = wf.idWFClass WHERE 1=1 AND t.idTaskType IN (3) AND t.tskIsAsynchTask = 1 AND w.wiSolutionDate BETWEEN @StartDate AND @EndDate GROUP BY c.wfClsDisplayName, t.tskDisplayName, t.guidTask, FORMAT(w.wiSolutionDate, 'yyyyMMddHHmm' ) ) AS AsyncProcessedbyMin GROUP BY wfClsDisplayName, tskDisplayName ,guidTask";

        /// <summary>
        /// Each span is whole seconds as BIGINT times 1000 plus the millisecond rest, so spans
        /// longer than 24.8 days do not overflow; the range filters on entry date, not solution date.
        /// </summary>
        public const string AVERAGE_TIME_IN_PROCESSING_QUEUE = "SELECT c.wfClsDisplayName, t.tskDisplayName, t.guidTask, AVG(CAST(DATEDIFF(second, w.wiEntryDate,w.wiSolutionDate) AS BIGINT) * 1000 + DATEDIFF(millisecond, DATEADD(second, DATEDIFF(second, w.wiEntryDate,w.wiSolutionDate), w.wiEntryDate), w.wiSolutionDate)) Average FROM WORKITEM W INNER JOIN TASK T ON w.idTask = t.idTask INNER JOIN TASKTYPE TT ON tt.idTaskType = t.idTaskType INNER JOIN WORKFLOW WF ON wf.idWorkflow = t.idWorkflow INNER JOIN WFCLASS C ON c.idWfClass = wf.idWFClass WHERE 1=1 AND t.tskIsAsynchTask = 1 AND t.idTaskType IN (3) AND w.wiEntryDate BETWEEN @StartDate AND @EndDate GROUP BY c.wfClsDisplayName, t.tskDisplayName, t.guidTask";
    }
}
