/*
 * Builds object access audit events for parameters, stakeholders and users. They return no trace
 * type; queries, creates and updates map to Info, and deletes map to Warning.
 */
using System;
using System.Diagnostics;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using LanguageExt;

namespace Prirenor.Trace.Audit.Logs.Model.Business
{
    public class ObjectAccessEvent : LogEventBase<ObjectAccess>
    {
        public ObjectAccessEvent(ObjectAccess eventSubType, string eventContent, string userName, string domain = null, DateTime? date = null) 
            : base(EventType.ObjectAccess, eventSubType, eventContent, userName, domain, date)
        {
        }

        public override Option<PrireNorTraces> GetTraceType()
        {
            // Returns None, so object access events carry no trace category.
            return default(Option<PrireNorTraces>);
        }

        public override Option<TraceLevel> GetTraceLevel()
        {
            switch (this.EventSubType)
            {
                case ObjectAccess.QueryParameter:
                case ObjectAccess.CreateParameter:
                case ObjectAccess.UpdateParameter:
                case ObjectAccess.QueryStakeholders:
                case ObjectAccess.CreateStakeHolder:
                case ObjectAccess.UpdateStakeholder:
                case ObjectAccess.QueryUsers:
                    return TraceLevel.Info;

                // Only the two delete subtypes are raised to Warning; for example,
                // DeleteStakeholder yields Warning while UpdateStakeholder stays at Info.
                case ObjectAccess.DeleteParameter:
                case ObjectAccess.DeleteStakeholder:
                    return TraceLevel.Warning;

                // None yields an empty option rather than a level.
                default:
                    return default(Option<TraceLevel>);
            }
        }
    }
}
