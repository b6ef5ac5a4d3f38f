using System;
using System.Collections.Generic;
using Prirenor.Diagnostics.Collector.Storages.AzureTableStorage;

namespace Prirenor.Diagnostics.Collector
{
    /// <summary>
    /// Defines the error/warning manager
    /// </summary>
    public interface IErrorLog
    {
        /// <summary>
        /// Register a new error
        /// </summary>
        /// <param name="errorTitle">Error title</param>
        /// <param name="errorDescription">Error description</param>
        /// <param name="dateTime">Error creation date time</param>
        /// <param name="user">Current user who produced the error</param>
        /// <param name="source">Error source application name</param>
        /// <returns>Error id</returns>
        Guid RegisterError(string errorTitle, string errorDescription, DateTime? dateTime = null, string user = null, string source = null);

        /// <summary>
        /// Register a new warning
        /// </summary>        
        /// <param name="warningDescription">Warning description</param>
        /// <returns>Warning id</returns>
        Guid RegisterWarning(string warningDescription);

        /// <summary>
        /// Get errors based on filter
        /// </summary>
        /// <param name="filter">Custom filter using AND </param>
        /// <param name="startTime">Start time</param>
        /// <param name="endTime">End time</param>
        /// <returns>Error list</returns>
        List<ErrorLogItem> GetErrorLogs(string filter = null, DateTime? startTime = null, DateTime? endTime = null);

        /// <summary>
        /// Get errors content by guid
        /// </summary>
        /// <param name="guids">guids to filter</param>
        /// <returns>Error log content</returns>
        List<ErrorLogItemContent> GetErrorsContent(params Guid[] guids);
    }
}
