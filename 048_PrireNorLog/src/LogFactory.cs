/*
 * Maps a LogType to a newly constructed logger object. CLogManager.getLogger delegates here, and
 * its callers cast the result to a concrete class, so each case must create the class those casts
 * expect; for example, ASSIGNATION_LOG must yield CAssignationLog for AddActivatorToLog.
 */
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
            // Each call returns a new instance. Sharing one would fail, since CLogManager.write
            // throws for a log whose state is no longer Created.
            switch (logType)
            {
                case LogType.ASSIGNATION_LOG:
                    return (IPrireNorLog)new CAssignationLog();
                case LogType.ATTRIB_LOG:
                    return (IPrireNorLog)new CAttribLog();
                case LogType.CASE_STATE_LOG:
                    return (IPrireNorLog)new CCaseStateLog();
                case LogType.ENTITY_LOG:
                    return (IPrireNorLog)new CEntityLog();
                case LogType.REASSIGN_LOG:
                    return (IPrireNorLog)new CReassignLog();
                case LogType.TRANSITION_LOG:
                    return (IPrireNorLog)new CTransitionLog();
                case LogType.WORKITEM_STATE_LOG:
                    return (IPrireNorLog)new CWorkItemStateLog();
                case LogType.JOBLOG:
                    return (IPrireNorLog)new CJobLog();
                case LogType.REPLICATION_LOG:
                    return (IPrireNorLog)new CReplicationLog();
                case LogType.FACT_LOG:
                    return (IPrireNorLog)new CFactLog();
                case LogType.SCHEDULE_LOG:
                    return (IPrireNorLog)new ScheduleLog();
                case LogType.USERACCESS_LOG:
                    return (IPrireNorLog)new CUserAccessLog();
                case LogType.AUTHENTICATION_LOG:
                    return (IPrireNorLog)new CAuthenticationLog();
                case LogType.CASE_LOG:
                    return (IPrireNorLog)new CaseLog();
                // Any LogType without a case, such as a newly added enum member or an integer cast
                // to LogType, ends here with LogException CE_LOGFACTORY_UNKNOWN_LOG.
                default:
                    throw new LogException(BaseApplicationException.ENumberError.CE_LOGFACTORY_UNKNOWN_LOG, "Unknown log Type.  Could not create.");

            }
        }
    }
}
