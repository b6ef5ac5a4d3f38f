/*
 * Declares the archiving log service, which records package outcomes and returns the stored
 * archiving log records.
 */
using System;
using System.Xml.Serialization;
using PrireNor.Defs;
using Prirenor.Interfaces.ArchivingLog;
using System.Collections.Generic;

namespace PrireNor.Log.Loggers
{
    public interface ArchivingLogService : ILoggerService
    {
        /// <summary>
        /// idCase is nullable, so an entry can refer to no case.
        /// </summary>
        void AddToArchivingLog(Guid idPackage, bool isSuccess, Guid? idCase, string logMessage);

        /// <summary>
        /// Gets the archiving log query result.
        /// </summary>
        /// <returns></returns>
        List<ArchivingLogInfo> GetArchivingLogQueryResult();
    }
}
