/*
 * Contract for each migrator: migrate or roll back its tasks, with or without a progress callback,
 * and estimate how many subtasks each direction involves.
 */
using System;
using PrireNor.Scheduler.Migrators;

namespace PrireNor.Scheduler.Execution
{
    public interface ISchedulerMigrator
    {
        void MigrateTasks();

        void MigrateTasks(Action<MigrationProgressUpdate> updateFunction);

        int EstimateAmountOfSubTasksForMigration();

        void LocalRollback();

        void LocalRollback(Action<MigrationProgressUpdate> updateFunction);

        int EstimateAmountOfSubTasksForRollback();
    }
}
