/*
 * Lists health check failure categories; Error is 0, so it is the default value.
 */
namespace PrireNor.Defs.HealthCheck.Elements {
    public enum HealthCheckExceptionType {
        Error = 0,
        InvalidParameters = 1,
        InvalidArguments = 2,
        InvalidExecutionContext = 3,
        MethodNotFound = 4,
        NotConfigured = 5,
        NotSupported = 6
    }
}
