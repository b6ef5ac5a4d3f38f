/*
 * Decides whether database audit logging applies, and holds the client app name for
 * DataBaseLoggerService.
 */
using Prirenor.Settings;
using Prirenor.Trace.Audit.Logs.Model;
using Prirenor.Trace.Audit.Logs.Services.DA.Util;

namespace Prirenor.Trace.Audit.Logs.Services.DA
{
    internal class DataBase : IAuditLogValidator
    {
        private const string ON_PREMISE_ENVIRONTMENT = "OnPremise";
        private const string EXECUTION_ENVIRONMENT_TYPE = "ExecutionEnvironmentType";
        public bool IsValid { get; }
        public string ClientApp { get; }

        public DataBase(string clientApp)
        {
            // Valid only when ExecutionEnvironmentType reads exactly "OnPremise"; when the setting
            // is absent, the default makes it valid.
            this.IsValid = ON_PREMISE_ENVIRONTMENT.Equals(
                CSettingsFactory.GetValue(EXECUTION_ENVIRONMENT_TYPE, ON_PREMISE_ENVIRONTMENT));
            this.ClientApp = clientApp;
        }
    }
}
