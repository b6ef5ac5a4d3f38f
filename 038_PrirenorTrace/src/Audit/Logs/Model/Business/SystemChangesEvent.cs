/*
 * Builds system change audit events, filed under System_SystemEvents. Every listed lifecycle,
 * deployment, import, deletion and scheduler subtype is logged at Warning.
 */
using System;
using System.Diagnostics;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using LanguageExt;

namespace Prirenor.Trace.Audit.Logs.Model.Business
{
    public class SystemChangesEvent : LogEventBase<SystemChanges>
    {
        public SystemChangesEvent(SystemChanges eventSubType, string eventContent, string userName, string domain = null, DateTime? date = null) 
            : base(EventType.SystemChanges, eventSubType, eventContent, userName, domain, date)
        {
        }

        public override Option<PrireNorTraces> GetTraceType()
        {
            return PrireNorTraces.System_SystemEvents;
        }

        public override Option<TraceLevel> GetTraceLevel()
        {
            // No subtype maps to Info or Error; start and end events get the same Warning level as
            // deletions such as DeleteCases.
            switch (this.EventSubType)
            {
                case SystemChanges.Start:
                case SystemChanges.InitializationMaintenanceWindow:
                case SystemChanges.BEXLoaded:
                case SystemChanges.End:
                case SystemChanges.DeploymentBexApply:
                case SystemChanges.DeploymentBexImport:
                case SystemChanges.DeleteCases:
                case SystemChanges.SyncDataImport:
                case SystemChanges.SchedulerVersionUpdate:
                    return TraceLevel.Warning;

                // None yields an empty option, so a default-constructed subtype produces no level.
                default:
                    return default(Option<TraceLevel>);
            }
        }
    }
}
