/*
 * Implementation of IErrorLogFacade that ErrorLogKeyTypeMapping binds to ErrorLogType.OnPremise.
 */
using System;
using Prirenor.UtilCommon.Logger.ErrorLogCore;


namespace Prirenor.UtilCommon.Logger.ErrorLog
{
    public class ErrorLogFacadeOnPremise : IErrorLogFacade
    {
        public void AddMessageError(string message, string component, string user, Guid workspaceId, ErrorLogsType errorType)
        {
        }
    }
}
