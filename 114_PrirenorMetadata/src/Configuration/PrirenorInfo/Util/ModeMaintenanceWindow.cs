namespace Prirenor.Metadata.Configuration.PrirenorInfo.Util
{
    /// <summary>
    /// Mode of a maintenance window. In design mode and in release-all-users mode the caches are
    /// cleaned and the settings reloaded when the window ends. Written from its callers (added for
    /// 035's MaintenanceWindowOperations).
    /// </summary>
    public enum ModeMaintenanceWindow
    {
        mwmDesign,
        mwmReleaseAllUsers
    }
}
