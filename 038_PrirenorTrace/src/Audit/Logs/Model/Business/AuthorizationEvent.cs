/*
 * Builds authorization audit events that are always filed under the
 * System_AccessAuthorizationValidation trace type, with a level set by whether access was allowed.
 */
using System;
using System.Diagnostics;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using LanguageExt;

namespace Prirenor.Trace.Audit.Logs.Model.Business
{
    public class AuthorizationEvent : LogEventBase<Authorization>
    {
        public AuthorizationEvent(Authorization eventSubType, string eventContent, string userName, string domain = null, DateTime? date = null) 
            : base(EventType.Authorization, eventSubType, eventContent, userName, domain, date)
        {
        }

        public override Option<PrireNorTraces> GetTraceType()
        {
            // The trace type is the same for every subtype, including None.
            return PrireNorTraces.System_AccessAuthorizationValidation;
        }

        public override Option<TraceLevel> GetTraceLevel()
        {
            switch (this.EventSubType)
            {
                case Authorization.AuthorizationNotAllowed:
                    return TraceLevel.Error;
                case Authorization.AuthorizationAllowed:
                    return TraceLevel.Info;

                // None, or any cast value outside the enum, gives an empty option, so callers must
                // handle a missing level.
                default:
                    return default(Option<TraceLevel>);
            }
        }
    }
}
