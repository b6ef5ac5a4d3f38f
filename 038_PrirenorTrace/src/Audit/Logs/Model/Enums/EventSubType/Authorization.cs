/*
 * Lists authorization outcomes, with None as the zero default.
 */
namespace Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType
{
    public enum Authorization
    {
        None,
        AuthorizationNotAllowed,
        AuthorizationAllowed,
    }
}
