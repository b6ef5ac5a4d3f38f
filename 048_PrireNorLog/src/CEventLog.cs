using ServiceLocator = Prirenor.Injection.ServiceLocator;
using System;
using System.Diagnostics;
using Prirenor.Injection;
using Prirenor.UtilCommon.Logger.EventLogCore;

namespace PrireNor.Log
{
    /// <summary>
    /// Class that wraps (like a service) the usage of EventLog
    /// </summary>
    public class CEventLog
    {
        #region Class Methods

        /// <summary>
        /// Adds an application event with the error on the event log
        /// </summary>
        /// <param name="ex"> Event exception </param>
        /// <param name="sSource"> Component that throws the exception</param>
        /// <param name="entryType"> Log entry type (Error, info etc)</param>
        public static void registerOnEventLog(Exception ex, string sSource, EventLogEntryType entryType)
        {
            try
            {
                // The entry type and source arguments are not passed on; only the extracted
                // exception text is written.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(Defs.UtilServer.ExtractException(ex));
                return;
            }
            catch (Exception exc)
            {
                // Any failure while logging is wrapped and rethrown, so callers must handle it or
                // it will mask the original error.
                throw new Exception("Could not register on Event Log", exc);
            }
        }

        #endregion
    }
}
