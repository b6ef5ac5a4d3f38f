using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Trace.Audit.Logs.Model.Enums
{
    /// <summary>
    /// The suppression only silences the analysis rule about plural names on an enum without flags.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1717:OnlyFlagsEnumsShouldHavePluralNames", Justification = "Kept the name as requested.")]
    public enum EventType
    {
        /// <summary>
        /// No event (used when event type is not present)
        /// </summary>
        None,

        Authentication,
        ObjectAccess,
        PermissionChanges,
        ProcessTracking,
        SystemChanges,
        /// <summary>
        /// AdministratorActivity has a subtype enum here but no event class among these files.
        /// </summary>
        AdministratorActivity,
        Authorization
    }
}
