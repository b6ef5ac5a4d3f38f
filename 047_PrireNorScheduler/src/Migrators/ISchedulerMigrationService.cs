/*
 * Service-level contract for migration and rollback, each with an optional progress callback, plus
 * work estimates returned as MigrationWorkEstimate.
 */
using System;

namespace PrireNor.Scheduler.Migrators
{
    public interface ISchedulerMigrationService
    {
        void Migrate();

        void Migrate(Action<MigrationProgressUpdate> updateFunction);

        MigrationWorkEstimate EstimateMigrationWork();

        void Rollback();

        void Rollback(Action<MigrationProgressUpdate> updateFunction);

        MigrationWorkEstimate EstimateRollbackWork();
    }
}
