namespace PrireNor.PM.UI.Upgrade
{
    /// <summary>
    /// Tool mode
    /// </summary>
    public enum UpgradeMode : int
    {
        /// <summary>
        /// Update the files without warning
        /// </summary>
        AutoUpgrade = 0,
        /// <summary>
        /// Only download the new files
        /// </summary>
        Download = 1,
        /// <summary>
        /// Download after available
        /// </summary>
        Both = 2
    }
}
