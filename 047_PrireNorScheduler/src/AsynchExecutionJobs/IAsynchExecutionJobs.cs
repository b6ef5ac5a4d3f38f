using Prirenor.UtilCommon.Scheduler.Interfaces;
using System;

namespace PrireNor.Scheduler.AsynchExecutionJobs
{
    /// <summary>
    /// Runs queued asynchronous work only inside an operational time window.
    /// </summary>
    public interface IAsynchExecutionJobs
    {
        void Execute(IOperationalRange drRange);
        void Execute(TimeSpan startHour, TimeSpan endHour);
        /// <summary>
        /// Same as Execute(drRange), reporting each finished step to updateFunction (null: no reporting).
        /// </summary>
        void Execute(IOperationalRange drRange, Action<PrireNor.Scheduler.Migrators.MigrationProgressUpdate> updateFunction);
        /// <summary>
        /// Reports pending work so callers can skip empty runs.
        /// </summary>
        int GetAmountOfWorkToDo();    }
}
