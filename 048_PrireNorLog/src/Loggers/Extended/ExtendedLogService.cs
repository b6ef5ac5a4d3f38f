using Prirenor.Interfaces.ExtendedLog;
using System.Collections.Generic;

namespace PrireNor.Log.Loggers.Extended
{
    /// <summary>
    /// Service to handle extended log entries
    /// </summary>
    public interface ExtendedLogService : ILoggerService
    {
        /// <summary>
        /// Adds to Extended Log.
        /// </summary>
        /// <param name="idCase">The case identifier </param>
        /// <param name="contentLog">The content of the log to put</param>
        void AddToExtendedLog(int idCase, string contentLog);

        /// <summary>
        /// Deletes the Extended Log by case id
        /// /// </summary>
        /// <param name="idCase">Case Key</param>
        void DeleteExtendedLogIdCase(int idCase);

        /// <summary>
        /// Gets the extended log by id case.
        /// </summary>
        /// <param name="idCase">The case identifier</param>
        /// <returns></returns>
        List<ExtendedLogInfo> GetExtendedLog(int idCase);

        /// <summary>
        /// Gets the extended log information query result.
        /// </summary>
        /// <returns></returns>
        List<ExtendedLogInfo> GetExtendedLogInfoQueryResult();
    }
}
