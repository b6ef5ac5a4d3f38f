namespace PrireNor.PM.UI.Controls.Upgrade
{
    /// <summary>
    /// Result of the dialog
    /// </summary>
    public enum UpgradeResult
    {
        /// <summary>
        /// AutoUpgrade and Download are the two upgrade choices; Cancel picks neither.
        /// </summary>
        AutoUpgrade,
        Download,
        Cancel
    }
}
