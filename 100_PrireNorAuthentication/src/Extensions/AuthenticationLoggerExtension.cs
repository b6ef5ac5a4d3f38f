/*
 * Writes one authentication event to two logs. AddToAuthenticationLog unpacks the AuditLogInfo
 * into the authenticator's field-by-field AddToAuthenticationLog overload, then calls
 * AddToAuditLog. AddToAuditLog builds an AuthenticationEvent from only the event subtype and user
 * name and passes it to the IAuditLogger resolved through the service locator.
 */
using Prirenor.Injection;
using Prirenor.Interfaces.AuthLog;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using PrireNor.Authentication.Authenticator;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Authentication.Extensions
{
	public static class AuthenticationLoggerExtension
	{
		public static void AddToAuthenticationLog(this IAuthenticator iAuthenticator, AuditLogInfo logInfo, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog = false)
		{
			iAuthenticator.AddToAuthenticationLog(logInfo.userId, logInfo.domain, logInfo.userName, logInfo.hostIp, authEventLogtype, authEventLogSubtype, forceLog);
			// This runs after the authenticator call, so if that call throws, no audit entry is
			// written.
			AddToAuditLog(logInfo);
		}

		public static void AddToAuditLog(AuditLogInfo logInfo)
		{
			var log = new AuthenticationEvent(logInfo.eventSubType, null, logInfo.userName);
			ServiceLocator.GlobalLazyComponentForLegacyCode<IAuditLogger>.Service.Log(log);
		}
	}
}
