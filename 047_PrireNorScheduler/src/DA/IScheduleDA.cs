/*
 * Schedule persistence contract covering reading all schedules or those picked from a given date,
 * adding, updating, deleting and marking schedules, setting the next run time, and reading process
 * details. Every operation takes a Schedule object, and results come back as lists, a DataTable,
 * an int or a dictionary.
 */
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace PrireNor.Scheduler.DA
{
    public interface IScheduleDA
    {
        List<Schedule> GetAllSchedules();

        List<Schedule> GetSchedulesForRunning(System.DateTime dFromDate);

        void AddSchedule(Schedule sched);

        bool UpdateSchedule(Schedule sched);

        void DeleteSchedule(Schedule sched);

        void MarkScheduleAsDeleted(Schedule sched);

        void UpdateNextRunTime(Schedule sched, System.DateTime dNextRunTime);

        DataTable GetSchedule(Schedule sched);

        int GetProcessId(Schedule sched);

        IDictionary<string, object> GetProcessInfo(Schedule sched);

        
    }
}
