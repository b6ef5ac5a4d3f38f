namespace PrireNor.Log
{
    using System;
    using PrireNor.Defs;
    using PrireNor.Log.ExceptionManagement;

    /// <summary>
    /// Creates the log instances by log type.
    /// </summary>
    public class LogFactory
    {
        /// <summary>Creates a specific log instance</summary>
        /// <param name="logType">The type of the log instance</param>
        /// <returns>IPrireNorLog instance containing the log type logger</returns>
        public static IPrireNorLog getLogger(LogType logType)
        {
            // Each call returns a new, unwritten instance; the casts in CLogManager rely on the
            // type matching this mapping.
            switch (logType)
            {
                case LogType.eAssignation:
                    return (IPrireNorLog)new CAssignationLog();
                case LogType.eAttribute:
                    return (IPrireNorLog)new CAttribLog();
                case LogType.eCase:
                    return (IPrireNorLog)new CCaseStateLog();
                case LogType.eEntity:
                    return (IPrireNorLog)new CEntityLog();
                case LogType.eReassign:
                    return (IPrireNorLog)new CReassignLog();
                case LogType.eTransition:
                    return (IPrireNorLog)new CTransitionLog();
                case LogType.ePerformance:
                    // ePerformance maps to the work item state log, whose GetLogType also returns
                    // ePerformance.
                    return (IPrireNorLog)new CWorkItemStateLog();
                case LogType.eJobs:
                    return (IPrireNorLog)new CJobLog();
                case LogType.eReplication:
                    return (IPrireNorLog)new CReplicationLog();
                case LogType.eFact:
                    return (IPrireNorLog)new CFactLog();
                case LogType.eSchedule:
                    return (IPrireNorLog)new ScheduleLog();
                case LogType.eAccessLog:
                    return (IPrireNorLog)new CUserAccessLog();
                case LogType.eAuthentication:
                    return (IPrireNorLog)new CAuthenticationLog();
                case LogType.eCaseLog:
                    return (IPrireNorLog)new CaseLog();
                default:
                    // Any log type not listed here throws instead of returning null.
                    throw new LogException(BaseApplicationException.ENumberError.CE_LOGFACTORY_UNKNOWN_LOG, "Unknown log Type.  Could not create.");

            }
        }
    }
}
