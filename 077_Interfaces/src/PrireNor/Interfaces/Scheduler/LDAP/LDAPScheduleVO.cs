/*
 * Value-type LDAP schedule with an enabled flag and an optional scheduled hour.
 */
namespace Prirenor.Interfaces.Scheduler.LDAP
{
	public struct LDAPScheduleVO
	{
		public bool Enabled { get; set; }
		public int? ScheduledHour { get; set;}
	}
}
