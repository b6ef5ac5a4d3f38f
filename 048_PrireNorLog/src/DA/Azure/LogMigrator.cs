using System;
using System.Collections.Generic;

namespace PrireNor.Log.DA.Azure
{
    /// <summary>
    /// Migrates the records of a logger service to table storage
    /// </summary>
    /// <typeparam name="T">Type of the table storage record</typeparam>
    /// <typeparam name="U">Type of the source logger service</typeparam>
    public interface LogMigrator<T, U> where U : ILoggerService
    {
        /// <summary>
        /// Migrates the records.
        /// </summary>
        /// <param name="tableStorageService">The table storage service.</param>
        /// <param name="baseLoggerService">The source logger service.</param>
        /// <returns>The exceptions raised during the migration</returns>
        IEnumerable<Exception> MigrateRecords(TableStorageLoggerService<T> tableStorageService, U baseLoggerService);
    }
}
