/*
 * Builds permission change audit events, all filed under System_PermissionChanges, and maps each
 * subtype to a level. Preference changes and changes to user, group, collaborator and report
 * membership are Info, while password sends and administrator changes are Warning.
 */
using System;
using System.Diagnostics;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using LanguageExt;

namespace Prirenor.Trace.Audit.Logs.Model.Business
{
    public class PermissionChangesEvent : LogEventBase<PermissionChanges>
    {
        public PermissionChangesEvent(PermissionChanges eventSubType, string eventContent, string userName, string domain = null, DateTime? date = null) 
            : base(EventType.PermissionChanges, eventSubType, eventContent, userName, domain, date)
        {
        }

        public override Option<PrireNorTraces> GetTraceType()
        {
            // The trace type does not depend on the subtype.
            return PrireNorTraces.System_PermissionChanges;
        }

        public override Option<TraceLevel> GetTraceLevel()
        {
            switch (this.EventSubType)
            {
                case PermissionChanges.ChangeUserPreferences:
                case PermissionChanges.LPAddUser:
                case PermissionChanges.LPRemoveUser:
                case PermissionChanges.LPAddGroupUser:
                case PermissionChanges.LPRemoveGroupUser:
                case PermissionChanges.LPAddCollaborator:
                case PermissionChanges.LPRemoveCollaborator:
                case PermissionChanges.LPAddUserReport:
                case PermissionChanges.LPRemoveUserReport:
                    return TraceLevel.Info;

                // AdministratorChangeError shares Warning with a successful AdministratorChange
                // rather than rising to Error.
                case PermissionChanges.SendUserPassword:
                case PermissionChanges.AdministratorChange:
                case PermissionChanges.AdministratorChangeError:
                    return TraceLevel.Warning;

                // None and Automatic are not listed, so both yield an empty option.
                default:
                    return default(Option<TraceLevel>);
            }
        }
    }
}
