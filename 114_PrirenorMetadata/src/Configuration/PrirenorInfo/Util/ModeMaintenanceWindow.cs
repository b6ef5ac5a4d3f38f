namespace Prirenor.Metadata.Configuration.PrirenorInfo.Util
{
    /// <summary>
    /// Mode of a maintenance window. In design mode and in release-all-users mode the caches are
    /// cleaned and the settings reloaded when the window ends.
    /// </summary>
    public enum ModeMaintenanceWindow
    {
        mwmDesign,
        mwmReleaseAllUsers
    }
}
