/*
 * Describes an audit event raised by an administrator action and decides how it is traced. The
 * constructor fixes the event type to AdministratorActivity and passes the subtype, content, user,
 * optional domain and optional date to LogEventBase, which stores them. GetTraceType names the
 * System_AdministratorActivity trace for every subtype, while GetTraceLevel sorts subtypes into
 * Info or Warning. A logger such as DataBaseLoggerService reads both Options and writes the event
 * only when the named trace has that level enabled.
 */
using System;
using System.Diagnostics;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using LanguageExt;
using static LanguageExt.Prelude;

namespace Prirenor.Trace.Audit.Logs.Model.Business
{
    /// <summary>
    /// Closes LogEventBase over AdministratorActivity, so EventSubType is that enum and the switch
    /// below can match its members directly.
    /// </summary>
    public class AdministratorActivityEvent : LogEventBase<AdministratorActivity>
    {
        /// <summary>
        /// Domain and date may be omitted; the base constructor turns a null date into the current
        /// local time and gives the event a fresh Id.
        /// </summary>
        public AdministratorActivityEvent(
            AdministratorActivity eventSubType,
            string eventContent,
            string userName,
            string domain = null,
            DateTime? date = null)
            : base(
                  EventType.AdministratorActivity,
                  eventSubType,
                  eventContent,
                  userName,
                  domain,
                  date) { }

        /// <summary>
        /// The trace is the same for every subtype, so this Option is never None; only the level
        /// decides whether a given administrator event is stored.
        /// </summary>
        public override Option<PrireNorTraces> GetTraceType()
        {
            return PrireNorTraces.System_AdministratorActivity;
        }

        /// <summary>
        /// Maps the subtype to a level by listing it in one of two groups. A subtype in neither
        /// group yields None, which makes DataBaseLoggerService skip the event whatever the trace
        /// configuration.
        /// </summary>
        public override Option<TraceLevel> GetTraceLevel()
        {
            switch (this.EventSubType)
            {
                // This group mixes queries, downloads and connection tests with some assignments,
                // creates and updates. All of them are logged at Info, so they are kept only when
                // the trace enables Info.
                case AdministratorActivity.VocabulariesUpdate:
                case AdministratorActivity.ProfileAssignment:
                case AdministratorActivity.UpdateOAuthKeys:
                case AdministratorActivity.UpdateOAuthClientApp:
                case AdministratorActivity.AssingCase:
                case AdministratorActivity.CaseSecurityCopyPermission:
                case AdministratorActivity.EnvironmentQuery:
                case AdministratorActivity.DeploymentHistoryQuery:
                case AdministratorActivity.DeploymentPackageQuery:
                case AdministratorActivity.DeploymentBexDownload:
                case AdministratorActivity.MaintenanceWindowReasonQuery:
                case AdministratorActivity.SyncDataExport:
                case AdministratorActivity.MaintenanceWindowStatus:
                case AdministratorActivity.MaintenanceWindowUpcomingMessageQuery:
                case AdministratorActivity.MaintenanceWindowMessageQuery:
                case AdministratorActivity.MaintenanceWindowUpcomingMessageUpdate:
                case AdministratorActivity.MaintenanceWindowMessageUpdate:
                case AdministratorActivity.AuthorizationQuery:
                case AdministratorActivity.AuthenticationQuery:
                case AdministratorActivity.LDAPConfiguration:
                case AdministratorActivity.LDAPConfigurationTest:
                case AdministratorActivity.UserGroupListQuery:
                case AdministratorActivity.WorkingTimeSchemaCreate:
                case AdministratorActivity.WorkingTimeSchemaQuery:
                case AdministratorActivity.InterfaceListQuery:
                case AdministratorActivity.InterfaceDetailQuery:
                case AdministratorActivity.ExcelConnectorsListQuery:
                case AdministratorActivity.ExcelConnectorDetailQuery:
                case AdministratorActivity.ExcelConnectorDownload:
                case AdministratorActivity.ConnectorListQuery:
                case AdministratorActivity.ConnectorDetailQuery:
                case AdministratorActivity.ECMListQuery:
                case AdministratorActivity.ECMDetailQuery:
                case AdministratorActivity.ECMTestConnection:
                case AdministratorActivity.UserJobListQuery:
                case AdministratorActivity.UserJobDetailQuery:
                case AdministratorActivity.WaitJobListQuery:
                case AdministratorActivity.WaitJobDetailQuery:
                case AdministratorActivity.AlertJobListQuery:
                case AdministratorActivity.AlertJobDetailQuery:
                case AdministratorActivity.SchedulerVersionQuery:
                case AdministratorActivity.TraceConfigurationQuery:
                case AdministratorActivity.TraceQuery:
                case AdministratorActivity.TraceDownload:
                case AdministratorActivity.EventLogsQuery:
                case AdministratorActivity.EventLogsDownload:
                case AdministratorActivity.UiPathListQuery:
                case AdministratorActivity.UiPathDetailQuery:
                case AdministratorActivity.UiPathTestConnection:
                case AdministratorActivity.BluePrismListQuery:
                case AdministratorActivity.BluePrismDetailQuery:
                case AdministratorActivity.BluePrismTestConnection:
                case AdministratorActivity.AutomationAnywhereListQuery:
                case AdministratorActivity.AutomationAnywhereDetailQuery:
                case AdministratorActivity.AutomationAnywhereTestConnection:
                case AdministratorActivity.HealthCheckCall:
                    {
                        // For example, HealthCheckCall lands here and returns Info.
                        return TraceLevel.Info;
                    }
                // Removals, deletions, cancellations, most updates, client app creation, user
                // group creation and password changes are reported at Warning. Moving a subtype
                // between the two groups changes which trace settings keep it.
                case AdministratorActivity.ProfileRemoval:
                case AdministratorActivity.CreateOAuthClientApp:
                case AdministratorActivity.DeleteOAuthClientApp:
                case AdministratorActivity.CancelCase:
                case AdministratorActivity.CaseSecurityRevokePermission:
                case AdministratorActivity.UserReport:
                case AdministratorActivity.Multilanguage:
                case AdministratorActivity.EnvironmentUpdate:
                case AdministratorActivity.MaintenanceWindowUpdate:
                case AdministratorActivity.AuthorizationUpdate:
                case AdministratorActivity.AuthenticationUpdate:
                case AdministratorActivity.LDAPConfigurationUpdate:
                case AdministratorActivity.UserGroupCreate:
                case AdministratorActivity.UserGroupUpdate:
                case AdministratorActivity.UserGroupDelete:
                case AdministratorActivity.WorkingTimeSchemaUpdate:
                case AdministratorActivity.WorkingTimeSchemaDelete:
                case AdministratorActivity.InterfaceUpdate:
                case AdministratorActivity.ExcelConnectorUpdate:
                case AdministratorActivity.ConnectorUpdate:
                case AdministratorActivity.ECMUpdate:
                case AdministratorActivity.UserJobUpdate:
                case AdministratorActivity.WaitJobUpdate:
                case AdministratorActivity.AlertJobUpdate:
                case AdministratorActivity.TraceConfigurationUpdate:
                case AdministratorActivity.TraceDelete:
                case AdministratorActivity.EventLogsDelete:
                case AdministratorActivity.BPUReportDownload:
                case AdministratorActivity.UiPathUpdate:
                case AdministratorActivity.BluePrismUpdate:
                case AdministratorActivity.AutomationAnywhereUpdate:
                case AdministratorActivity.AdmonPasswordUpdate:
                    {
                        return TraceLevel.Warning;
                    }
            }

            // Reached for any AdministratorActivity member missing from both groups; such events
            // are not traced until they are placed in one.
            return None;
        }
    }
}
