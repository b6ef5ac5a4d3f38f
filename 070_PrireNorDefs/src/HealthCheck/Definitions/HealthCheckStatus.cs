/*
 * Lists health check statuses, numbered explicitly from 0 through 11.
 */
namespace PrireNor.Defs.HealthCheck.Definitions {
    public enum HealthCheckStatus {
        Ok = 0,
        Error = 1,
        IsConfigured = 2,
        Configured = 3,
        NoConfigured = 4,
        Warning = 5,
        Enabled = 6,
        Disabled = 7,
        Success = 8,
        OpenConnection = 9,
        // Statuses the web services' health check (072) reports
        NotOk = 10,
        /// <summary>
        /// Values are explicit, so any new status needs a number not already used.
        /// </summary>
        NotApplicable = 11
    }
}
