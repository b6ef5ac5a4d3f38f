/*
 * Exposes a validity flag and a client application string for audit logging.
 */
namespace Prirenor.Trace.Audit.Logs.Services
{
    internal interface IAuditLogValidator
    {
        bool IsValid { get; }
        string ClientApp { get; }
    }
}
