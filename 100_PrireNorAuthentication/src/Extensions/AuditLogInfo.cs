/*
 * Bundles the details of one authentication event for logging: user id, domain, user name, host IP
 * and the audit event subtype. The four-argument constructor is for events with no known user id
 * and sets userId to 0. Because this is a struct with public fields, each copy can be changed on
 * its own.
 */
using Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;

namespace PrireNor.Authentication.Extensions
{
	public struct AuditLogInfo
	{
		public int userId;
		public string userName;
		public string domain;
		public string hostIp;
		public Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType.Authentication eventSubType;

		public AuditLogInfo(int userId, string domain, string userName, string hostIp, Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType.Authentication eventSubType)
		{
			this.userId = userId;
			this.userName = userName;
			this.domain = domain;
			this.hostIp = hostIp;
			this.eventSubType = eventSubType;
		}

		public AuditLogInfo(string domain, string userName, string hostIp, Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType.Authentication eventSubType)
		{
			this.userId = 0;
			this.userName = userName;
			this.domain = domain;
			this.hostIp = hostIp;
			this.eventSubType = eventSubType;
		}

	}
}
