/*
 * Builds process tracking audit events for task assignment activity. They carry no trace type;
 * assignment, candidate, activation and release steps get Info, and cancellations and processes
 * without assignations get Warning.
 */
using System;
using System.Diagnostics;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using LanguageExt;

namespace Prirenor.Trace.Audit.Logs.Model.Business
{
    public class ProcessTrackingEvent : LogEventBase<ProcessTracking>
    {
        public ProcessTrackingEvent(ProcessTracking eventSubType, string eventContent, string userName, string domain = null, DateTime? date = null) 
            : base(EventType.ProcessTracking, eventSubType, eventContent, userName, domain, date)
        {
        }

        public override Option<PrireNorTraces> GetTraceType()
        {
            // No trace category, so these events are never tied to a PrireNorTraces entry.
            return default(Option<PrireNorTraces>);
        }

        public override Option<TraceLevel> GetTraceLevel()
        {
            switch (this.EventSubType)
            {
                case ProcessTracking.Assignee:
                case ProcessTracking.Reassign:
                case ProcessTracking.Candidate:
                case ProcessTracking.BestCandidate:
                case ProcessTracking.Activator:
                case ProcessTracking.ReleaseActivity:
                    return TraceLevel.Info;

                // Cancel and ProcessWithoutAssignations are the only Warning cases here.
                case ProcessTracking.Cancel:
                case ProcessTracking.ProcessWithoutAssignations:
                    return TraceLevel.Warning;

                // TaskFinished and the three TaskAssignment subtypes are not listed, so, like
                // None, they yield an empty option and no level.
                default:
                    return default(Option<TraceLevel>);
            }
        }
    }
}
