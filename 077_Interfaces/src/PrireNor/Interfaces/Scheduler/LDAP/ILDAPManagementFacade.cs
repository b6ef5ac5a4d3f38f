using Prirenor.Interfaces.Jobs;

namespace Prirenor.Interfaces.Scheduler.LDAP
{
    /// <summary>
    /// Inteface for the LDAP Manager facade
    /// </summary>
    public interface ILDAPManagementFacade
    {
        /// <summary>
        /// Re-schedules the LDAP service
        /// </summary>
        /// <param name="newSchedule">The new schedule</param>
        void RescheduleService(LDAPScheduleVO newSchedule);
    }
}
