/*
 * Logging facade: logs any object entry, or records exceptions to the event log and trace.
 */
using System;

namespace PrireNor.Scheduler
{
    public interface ILoggerFacade
    {
        void Log(object sEntry);

        void RegisterEventLogAndTrace(Exception ex);

        void RegisterEventLog(Exception ex);
    }
}
