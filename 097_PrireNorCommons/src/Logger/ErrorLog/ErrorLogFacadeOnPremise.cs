/*
 * On-premise variant of the error-log facade, which the key mapping binds to
 * ErrorLogType.OnPremise.
 */
using System;
using PrireNor.Commons.Logger.ErrorLogCore;

namespace PrireNor.Commons.Logger.ErrorLog
{
    public class ErrorLogFacadeOnPremise : IErrorLogFacade
    {
        public void AddMessageError(string message, string component, string user, Guid workspaceId, ErrorLogsType errorType)
        {
        }
    }
}
