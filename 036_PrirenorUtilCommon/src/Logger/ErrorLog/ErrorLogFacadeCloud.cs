/*
 * Implementation of IErrorLogFacade that ErrorLogKeyTypeMapping binds to ErrorLogType.Cloud. Its
 * constructor reads the "StorageErrorLogs" setting.
 */
using System;
using Prirenor.UtilCommon.Logger.CloudLog;

using Prirenor.UtilCommon.Logger.ErrorLogCore;


namespace Prirenor.UtilCommon.Logger.ErrorLog
{
    public class ErrorLogFacadeCloud : IErrorLogFacade
    {
        public ErrorLogFacadeCloud()
        {
            var tableName = Settings.CSettingsFactory.Settings["StorageErrorLogs"];
        }

        public void AddMessageError(string message, string component, string user, Guid workspaceId, ErrorLogsType errorType)
        {
        }
    }
}
