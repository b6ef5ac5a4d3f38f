using Prirenor.Diagnostics.Collector.Errors;
using Prirenor.Settings;

namespace Prirenor.Diagnostics.Collector
{
    /// <summary>
    /// Chooses the error log: the file-system one (SQLite errors, warning files) while error logs
    /// are enabled, otherwise the no-op log.
    /// </summary>
    public static class ErrorLogFactory
    {
        /// <summary>
        /// The log the error consumer registers queued errors in.
        /// </summary>
        public static IErrorLog Default
        {
            get
            {
                return Create();
            }
        }

        public static IErrorLog Create()
        {
            if (DiagnosticsSettings.ErrorLogsEnabled)
            {
                return new FileSystemErrorLog();
            }
            return new FakeErrorLog();
        }

        /// <summary>
        /// The "ErrorLogsSqliteEnabled" setting; missing or not a boolean reads as false.
        /// </summary>
        public static bool IsErrorLogsSqliteEnabled()
        {
            return CSettingsFactory.GetBoolean("ErrorLogsSqliteEnabled", false);
        }
    }
}
