/*
 * Statistics over a date window: async tasks created and processed per minute, each returned as
 * one value object, and average queue time returned as a detail list.
 */
using PrireNor.Scheduler.DA;
using System;
using System.Collections.Generic;

namespace PrireNor.Scheduler.Statistics
{
    public interface ISchedulerStatistics
    {
        SchedulerStatisticVO AsyncTasksCreatedByMinute(DateTime startDate, DateTime endDate);

        SchedulerStatisticVO AsyncTasksProcessedByMinute(DateTime startDate, DateTime endDate);

        List<SchedulerStatisticDetailVO> AverageTimeInProcessingQueue(DateTime startDate, DateTime endDate);
    }
}
