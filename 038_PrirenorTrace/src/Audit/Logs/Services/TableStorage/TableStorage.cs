using Prirenor.Settings;

namespace Prirenor.Trace.Audit.Logs.Services.TableStorage
{
    /// <summary>
    ///     Class that does a validation to check if the service is available to log the events.
    /// </summary>
    class TableStorage : IAuditLogValidator
    {
        private const string TS_CONNECTION_STRING = "AuditLog_TableStorage_ConnectionString";
        public bool IsValid { get; }
        public string ClientApp { get; }
        public string AccountStorage { get; set; }

        public TableStorage(string clientApp)
        {
            AccountStorage = CSettingsFactory.GetValue<string>(TS_CONNECTION_STRING, string.Empty);
            // The back-end is valid only when the connection string setting is present and not
            // blank.
            IsValid = !string.IsNullOrWhiteSpace(AccountStorage);
            ClientApp = clientApp;
        }
    }
}
