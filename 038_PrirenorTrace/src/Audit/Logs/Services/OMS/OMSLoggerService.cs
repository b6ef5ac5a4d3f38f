/*
 * Reads an OMS connection string from settings, splits it into four values, and uses them to send
 * audit events as JSON to Azure Log Analytics. OMS is the validator: it is valid only when all
 * four values are present. OMSLoggerService must receive that OMS instance, since it casts to it.
 * An invalid validator leaves the sender unset, so every Log call does nothing.
 */
using Prirenor.Settings;
using Prirenor.Trace.Audit.Logs.Model;
using Prirenor.Trace.Audit.Logs.Services.OMS.Util;
using Newtonsoft.Json;
using System.Linq;
using System.Text.RegularExpressions;

namespace Prirenor.Trace.Audit.Logs.Services.OMS
{
    internal class OMS : IAuditLogValidator
    {
        private const string OMS_CONNECTION_STRING = "AuditLog_OMS_ConnectionString";
        /// <summary>
        /// Matches key=value pairs separated by semicolons and trims the blanks around them. The
        /// key stops at the first '=', and the value runs to the next ';' or the end, so a value
        /// may contain '='. Example: " WorkspaceId = w1 ;SharedKey=k==" gives WorkspaceId "w1" and
        /// SharedKey "k==".
        /// </summary>
        private const string CS_PATTERN = @"\s*(.*?)\s*=\s*(.*?)\s*(;|$)";
        private const string WORKSPACE_ID = "WorkspaceId";
        private const string SHARED_KEY = "SharedKey";
        private const string CLIENT_ID = "ClientId";
        private const string SUFFIX = "EndpointSuffix";

        public bool IsValid { get; }
        public string ClientApp { get; }

        public string WorkspaceId { get; set; }
        public string SharedKey { get; set; }
        public string ClientId { get; set; }
        public string Suffix { get; set; }

        public OMS(string clientApp)
        {
            var connectionString = CSettingsFactory.GetValue(OMS_CONNECTION_STRING, string.Empty);
            this.SetValues(connectionString);
            this.IsValid = this.IsValidConfiguration();
            this.ClientApp = clientApp;
        }

        private void SetValues(string connectionString)
        {
            // Keys are matched case-sensitively and unknown keys are ignored; a repeated key makes
            // ToDictionary throw.
            var values = Regex.Matches(connectionString, CS_PATTERN).OfType<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);

            if (values.TryGetValue(WORKSPACE_ID, out string workspaceId))
            {
                this.WorkspaceId = workspaceId;
            }

            if (values.TryGetValue(SHARED_KEY, out string sharedKey))
            {
                this.SharedKey = sharedKey;
            }

            if (values.TryGetValue(CLIENT_ID, out string clientId))
            {
                this.ClientId = clientId;
            }

            if (values.TryGetValue(SUFFIX, out string suffix))
            {
                this.Suffix = suffix;
            }
        }

        /// <summary>
        /// All four values must be non-blank, so an empty or missing connection string makes the
        /// configuration invalid.
        /// </summary>
        private bool IsValidConfiguration() => !string.IsNullOrWhiteSpace(this.WorkspaceId)
                && !string.IsNullOrWhiteSpace(this.SharedKey)
                && !string.IsNullOrWhiteSpace(this.ClientId)
                && !string.IsNullOrWhiteSpace(this.Suffix);
    }

    internal class OMSLoggerService : IAuditLoggerService
    {
        private readonly AzureLogAnalytics _azureLogAnalytics;
        private readonly string _clientId;
        private readonly string _clientApp;

        public OMSLoggerService(IAuditLogValidator auditLog)
        {
            if (!auditLog.IsValid)
            {
                return;
            }

            this._clientApp = auditLog.ClientApp;
            // Any other IAuditLogValidator type would throw InvalidCastException here.
            var oms = (OMS)auditLog;
            this._clientId = oms.ClientId;
            this._azureLogAnalytics = new AzureLogAnalytics(oms.WorkspaceId, oms.SharedKey, oms.Suffix, "BAAuditLog", "2016-04-01");
        }

        public void Log<T>(ILogEvent<T> logEvent)
        {
            if (this._azureLogAnalytics != null)
            {
                // No trace-level check is made here, so each event that reaches Log is sent.
                var entity = OMSEventEntity.FromEvent(logEvent, this._clientId, this._clientApp);
                var entityPayLoad = JsonConvert.SerializeObject(entity);

                this._azureLogAnalytics.Post(entityPayLoad);
            }
        }
    }
}
