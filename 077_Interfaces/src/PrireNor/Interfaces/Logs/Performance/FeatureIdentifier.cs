namespace Prirenor.Interfaces.Logs.Performance
{
    /// <summary>
    /// Indentifed the features can log to Performance
    /// </summary>
    public enum FeatureIdentifier
    {
        /// <summary>
        /// To indentify performance logging
        /// </summary>
        LOGGING,
    }
}
