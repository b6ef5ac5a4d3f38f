/*
 * Cloud variant of the error-log facade, bound to ErrorLogType.Cloud; its constructor reads the
 * StorageErrorLogs setting and tests whether it has content.
 */
using PrireNor.Commons.Logger.ErrorLogCore;
using Prirenor.Settings;
using System;

namespace PrireNor.Commons.Logger.ErrorLog
{
    public class ErrorLogFacadeCloud : IErrorLogFacade
    {
        public ErrorLogFacadeCloud()
        {
            bool useStorageLog = !String.IsNullOrEmpty(CSettingsFactory.Settings["StorageErrorLogs"]);

        }

        public void AddMessageError(string message, string component, string user, Guid workspaceId, ErrorLogsType errorType)
        {
        }
    }
}
