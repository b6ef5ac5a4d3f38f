/*
 * Builds authentication audit events and classifies them for tracing. The constructor fixes the
 * event type, so callers give only the subtype, content, user and an optional domain and date. The
 * level mapping turns each subtype into an optional TraceLevel, and no trace category is ever
 * returned.
 */
using System;
using System.Diagnostics;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using LanguageExt;

namespace Prirenor.Trace.Audit.Logs.Model.Business
{
    public class AuthenticationEvent : LogEventBase<Authentication>
    {
        /// <summary>
        /// Domain and date are forwarded to the base unchanged.
        /// </summary>
        public AuthenticationEvent(Authentication eventSubType, string eventContent, string userName, string domain = null, DateTime? date = null) 
            : base(EventType.Authentication, eventSubType, eventContent, userName, domain, date)
        {
        }

        public override Option<PrireNorTraces> GetTraceType()
        {
            return default(Option<PrireNorTraces>);
        }

        public override Option<TraceLevel> GetTraceLevel()
        {
            // Login, logoff, password change, reminder and expiry map to Info. The disabled-user
            // and failed-attempt cases map to Warning, and the remaining listed failures map to
            // Error, so LockAccount yields Error.
            switch (this.EventSubType)
            {
                case Authentication.Login:
                case Authentication.Logoff:
                case Authentication.OnChangePassword:
                case Authentication.PasswordReminder:
                case Authentication.ExpireAccount:
                    return TraceLevel.Info;

                case Authentication.OnFailedLoginUserNotEnabled:
                case Authentication.OnFailedLoginFailedAttempt:
                case Authentication.OnChangePasswordFailedAttempt:
                    return TraceLevel.Warning;

                case Authentication.OnFailedLoginUserNotFound:
                case Authentication.OnChangePasswordOldPasswordInvalid:
                case Authentication.OnChangePasswordInvalidPassword:
                case Authentication.PasswordReminderFailed:
                case Authentication.LockAccount:
                    return TraceLevel.Error;

                // None, or any unlisted value, yields an empty option rather than a level.
                default:
                    return default(Option<TraceLevel>);
            }
        }
    }
}
